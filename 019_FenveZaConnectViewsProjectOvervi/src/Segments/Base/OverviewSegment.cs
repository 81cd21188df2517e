using FenveZa.Connect.Views.ProjectOverview.ToolTips;
using FenveZa.Common.Utils.MVVM.ViewModels;
using System;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    /// <summary>
    /// ViewModel for the base of a segment.
    /// </summary>
    public abstract class OverviewSegment : ViewModelBase
    {
        /// <summary>
        /// Gets the title of the overview segment.
        /// </summary>
        protected abstract string Title { get; }

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private string _caption;
        private FenveZa.Connect.Views.ProjectOverview.ToolTips.OverviewToolTip _toolTip;
        /// <summary>
        /// A segment is visible until a subclass hides it in RefreshSundries.
        /// </summary>
        private bool _isVisible = true;
        /// <summary>
        /// This is null until it is first assigned, and the getter treats null as false.
        /// </summary>
        private bool? _hasActiveComms;

        /// <summary>
        /// Invoked when the value of property HasActiveComms changes.
        /// </summary>
        internal event EventHandler HasActiveCommsChanged;

        /// <summary>
        /// Gets the value of the caption.
        /// </summary>
        public string Caption
        {
            get
            {
                return this._caption;
            }
            protected set
            {
                if (this._caption != value)
                {
                    OverviewSegment.Logger.Trace("Changing caption in " + this.LogDescription + " from '" + this._caption + "' to '" + value + "'");
                    this._caption = value;
                    this.RaisePropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// Gets the tool tip to be rendered when you hover over this segment.
        /// </summary>
        public OverviewToolTip ToolTip
        {
            get
            {
                return this._toolTip;
            }
            protected set
            {
                if (this._toolTip != value)
                {
                    this._toolTip = value;
                    this.RaisePropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this OverviewSegment is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            protected set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.RaisePropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets a string which describes this segment for logging purposes, which is usually the overview segment type.
        /// </summary>
        internal virtual string LogDescription { get; }

        /// <summary>
        /// Gets or sets a value indicating whether there are active communications with a drive.
        /// When communications go inactive, this segment will continue to show the online information from the drive
        /// until communications become active again.
        /// </summary>
        internal bool HasActiveComms
        {
            get
            {
                bool? hasActiveComms = this._hasActiveComms;
                // This is true only when a value has been set and that value is true.
                return hasActiveComms.GetValueOrDefault() == true & hasActiveComms.HasValue;
            }
            set
            {
                bool? hasActiveComms = this._hasActiveComms;
                bool? comms = value;
                // Null counts as different from false. So the first assignment always raises
                // HasActiveCommsChanged and refreshes, even when it sets false.
                if (!(hasActiveComms.GetValueOrDefault() == comms.GetValueOrDefault() & hasActiveComms.HasValue == comms.HasValue))
                {
                    this._hasActiveComms = new bool?(value);
                    EventHandler hasActiveCommsChanged = this.HasActiveCommsChanged;
                    if (hasActiveCommsChanged != null)
                    {
                        hasActiveCommsChanged(this, new EventArgs());
                    }
                    this.Refresh();
                }
            }
        }

        protected OverviewSegment()
        {
            // This uses the runtime type name. A subclass that overrides LogDescription does not
            // use this value.
            this.LogDescription = this.GetType().Name;
        }

        /// <summary>
        /// The order matters. Caption and visibility are updated first, so the tooltip and any
        /// mismatch built in RefreshToolTip reflect this pass.
        /// </summary>
        internal virtual void Refresh()
        {
            OverviewSegment.Logger.Debug("Refreshing " + this.LogDescription);
            this.RefreshCaption();
            this.RefreshSundries();
            this.RefreshToolTip();
        }

        protected virtual void RefreshSundries()
        {
            // This method can be overridden by classes which extend this one to provide any
            // custom functionality for body, footer or image segments.
        }

        protected virtual void RefreshToolTip()
        {
            // A failure while building the tooltip is logged and the tooltip cleared, so one
            // failing tooltip does not stop the refresh or its callers.
            try
            {
                this.ToolTip = this.CreateToolTip();
            }
            catch(Exception ex)
            {
                OverviewSegment.Logger.Warn("Failed to refresh tooltip for " + this.LogDescription + ": " + ex.Message);
                this.ToolTip = null;
            }
        }

        /// <summary>
        /// A null message means no tooltip, not an empty one.
        /// </summary>
        protected virtual OverviewToolTip CreateToolTip()
        {
            string message;
            return (message = this.CreateToolTipMessage()) != null 
                ? new GeneralToolTip(this.Title, message) 
                : (OverviewToolTip) null;
        }

        protected virtual string CreateToolTipMessage()
        {
            return null;
        }

        protected abstract void RefreshCaption();
    }
}
