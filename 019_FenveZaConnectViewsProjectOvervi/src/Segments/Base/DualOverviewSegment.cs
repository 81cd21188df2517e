using NLog;
using System;
using System.Collections.Generic;
using FenveZa.Connect.Views.ProjectOverview.Popups;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    /// <summary>
    /// Many overview segments contain both an offline and online value. When these are not the same, a mismatch
    /// occurs which we should display to the user. This class allows us to display segments with mismatching
    /// offline and online values.
    /// </summary>
    /// <typeparam name="T">Type of the value in the segment.</typeparam>
    public abstract class DualOverviewSegment<T> : OverviewSegment, IDualOverviewSegment, 
        IOfflineSegment<T>, IConnectedSegment<T>
    {
        /// <summary>
        /// One logger is shared by all segment types; LogDescription in each message tells them
        /// apart.
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private T _offlineValue;
        private T _connectedValue;
        private Mismatch _mismatch;
        private string _offlineCaption;

        /// <summary>
        /// Invoked when the mismatch status of this segment changes, which can mean the
        /// mismatch changed from none to some or some to none.
        /// </summary>
        public event EventHandler MismatchChanged;

        /// <summary>
        /// Invoked when the connected value changes.
        /// </summary>
        internal event EventHandler ConnectedValueChanged;

        /// <summary>
        /// Gets the value of this segment in the offline project.
        /// </summary>
        public T OfflineValue
        {
            get
            {
                return _offlineValue;
            }
            protected set
            {
                // EqualityComparer<T>.Default handles nulls on either side. Only a real change
                // logs and refreshes, so assigning the same value again does not recompute the
                // caption, tooltip or mismatch.
                if (!EqualityComparer<T>.Default.Equals(_offlineValue, value))
                {
                    Logger.Trace(string.Format("Changing offline property from '{0}' to '{1}' in {2}",
                        OfflineValue, value, LogDescription));
                    _offlineValue = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets the value of this segment in the connected drive.
        /// </summary>
        public T ConnectedValue
        {
            get
            {
                return _connectedValue;
            }
            protected set
            {
                if (!EqualityComparer<T>.Default.Equals(_connectedValue, value))
                {
                    Logger.Trace(string.Format("Changing connected property from '{0}' to '{1}' in {2}",
                        ConnectedValue, value, LogDescription));
                    _connectedValue = value;
                    // This event is raised before Refresh, so handlers see the new value while
                    // Caption and Mismatch still describe the previous one.
                    ConnectedValueChanged?.Invoke(this, new EventArgs());
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets the mismatch object of this segment, or null if the offline project matches the
        /// online drive or there is no online drive.
        /// </summary>
        public Mismatch Mismatch
        {
            get
            {
                return _mismatch;
            }
            private set
            {
                if (_mismatch != value)
                {
                    _mismatch = value;
                    MismatchChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets a string which identifies the mismatch, or null if this segment should not take part
        /// in mismatch detection.
        /// </summary>
        public string MismatchKey { get; internal set; }

        /// <summary>
        /// Gets the order that this segment should appear within the mismatch control.
        /// </summary>
        public int MismatchOrder { get; set; }

        /// <summary>
        /// Changing this caption raises no change notification and does not refresh. The new text
        /// reaches Mismatch only on the next Refresh.
        /// </summary>
        internal string OfflineCaption
        {
            get
            {
                return _offlineCaption;
            }
            set
            {
                if (_offlineCaption != value)
                {
                    Logger.Trace("Changing offline caption in " + LogDescription + " from '" +
                        _offlineCaption + "' to '" + value + "'");
                    _offlineCaption = value;
                }
            }
        }

        internal override string LogDescription
        {
            get { return MismatchKey; }
        }

        protected DualOverviewSegment()
        {
            // By default the key is the concrete type name, so each segment type gets its own key.
            // LogDescription returns this key, so changing it also changes the log text.
            this.MismatchKey = GetType().Name;
        }

        protected override void RefreshToolTip()
        {
            // The mismatch is worked out before the base tooltip is built, so an overridden
            // CreateToolTip sees the mismatch for the current values. Refresh updates Caption
            // before this runs, so the mismatch copies the new connected caption.
            this.RefreshMismatch();
            base.RefreshToolTip();
        }

        protected virtual bool DetermineMismatchStatus()
        {
            // There is never a mismatch without active comms or while the connected value is null.
            // A null offline value against a non-null connected value counts as a mismatch. For a
            // non-nullable value type the null test always passes.
            return this.HasActiveComms && this.ConnectedValue != null ? !this.ConnectedValue.Equals(this.OfflineValue) : false;
        }

        private void RefreshMismatch()
        {
            if (this.DetermineMismatchStatus())
            {
                // The mismatch stores the captions, not the values, so it shows the text as it
                // stands at this refresh.
                this.Mismatch = new Mismatch() {
                    PropertyName = this.Title,
                    OfflineValue = this.OfflineCaption,
                    ConnectedValue = this.Caption,
                    MismatchOrder = this.MismatchOrder
                };
            }
            else
            {
                this.Mismatch = null;
            }
        }

        public abstract void UpdateOfflineValue(IDrive offlineDrive);

        public abstract void UpdateConnectedValue(IConnectedProperty connectedProperty);
    }
}
