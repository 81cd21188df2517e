namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Terminals
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.InputOutput.Parameters;
    using NLog;
    using Requires = FenveZa.Common.Utils.General.Requires;

    /// <summary>
    /// Represents a single input or output terminal, and copes with updating the online target parameter for whether the drive
    /// is online or not.
    /// </summary>
    public class Terminal : ViewModelBase
    {
        /// <summary>
        /// Logging instance.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reference to the actual underlying drive.
        /// </summary>
        private readonly IDevice _drive;

        /// <summary>
        /// Parameter collection for parameters for all terminals.
        /// </summary>
        private readonly IEnumerable<ICachedToolParameter> _propertyParameters;

        /// <summary>
        /// The sort sequence to be applied to this row in the datagrid so that the rows are sorted in the right order.
        /// </summary>
        private readonly int _sortSequence;

        /// <summary>
        /// Represents the group associated with this terminal.
        /// </summary>
        private readonly IGroup _group;

        /// <summary>
        /// The pointer parameter associated with the terminal.
        /// </summary>
        private readonly PointerParameter _pointerParameter;

        /// <summary>
        /// The underlying target parameter which can actually read the input or output's value.
        /// </summary>
        private IParameter _onlineTargetParameter;

        /// <summary>
        /// Whether the drive is currently online or not.
        /// </summary>
        private bool _isDriveOnline;

        /// <summary>
        /// Initializes a new instance of the <see cref="Terminal"/> class.
        /// </summary>
        /// <param name="group">The group associated with the terminal.</param>
        /// <param name="drive">The device associated with the terminal.</param>
        /// <param name="pointerParameter">The pointer parameter for the terminal.</param>
        /// <param name="propertyParameters">All the property parameters associated with the terminal.</param>
        /// <param name="sortSequence">The sort sequence of the terminal in overall collection.</param>
        internal Terminal(IGroup group, IDevice drive, PointerParameter pointerParameter, IEnumerable<ICachedToolParameter> propertyParameters, int sortSequence)
        {
            Requires.NotNull(group, "group");
            Requires.NotNull(drive, "drive");
            Requires.NotNull(pointerParameter, "pointerParameter");

            _group = group;
            _drive = drive;
            _pointerParameter = pointerParameter;
            this._propertyParameters = propertyParameters;
            this._sortSequence = sortSequence;
        }

        /// <summary>
        /// Gets the caption for the input or output.
        /// </summary>
        public string Caption
        {
            // Each terminal's caption is the shared header title followed by its group caption,
            // and it is also used in ToString and log messages.
            get { return Strings.SR.HeaderTitle + _group.Caption; }
        }

        /// <summary>
        /// Gets the Pointer Parameter associated with the input or output.
        /// </summary>
        public PointerParameter PointerParameter
        {
            get
            {
                return _pointerParameter;
            }
        }

        /// <summary>
        /// Gets the Live Target Parameter associated with the input or output.
        /// </summary>
        public IParameter OnlineTargetParameter
        {
            get
            {
                return _onlineTargetParameter;
            }

            private set
            {
                // Only raise property changed events if the online target parameter has really changed.
                if (_onlineTargetParameter != value)
                {
                    Logger.Debug("Changing online target parameter for terminal '{0}' from '{1}' to '{2}'", this.Caption, _onlineTargetParameter, value);
                    _onlineTargetParameter = value;
                    this.RaisePropertyChanged(() => this.OnlineTargetParameter);
                }
            }
        }

        /// <summary>
        /// Gets the parameters associated with the writable properties associated with the input or output.
        /// </summary>
        public IEnumerable<ICachedToolParameter> WriteablePropertyParameters
        {
            get
            {
                // Only want to show parameters which are valid and writeable
                return this._propertyParameters.Where(p => p.ParameterValidState.Equals(UiValidStatus.Valid) && p.Writeable).OrderBy(p => p.Caption);
            }
        }

        /// <summary>
        /// Gets the sort sequence of the terminal in overall collection.
        /// </summary>
        public int SortSequence
        {
            get
            {
                return _sortSequence;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the terminal is valid for showing i.e. whether its associated pointer parameter has a valid value 
        /// and can be shown or not.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // A terminal is shown only while its pointer parameter has a valid state; a
                // missing pointer parameter counts as not visible.
                return PointerParameter != null && PointerParameter.ParameterValidState.Equals(UiValidStatus.Valid);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drive is online or not - and updates the online target 
        /// parameters accordingly.
        /// </summary>
        internal bool IsDriveOnline
        {
            get
            {
                return _isDriveOnline;
            }

            set
            {
                _isDriveOnline = value;

                // The online target parameter is recalculated on every assignment, even when the
                // value has not changed, so going offline always clears it to null.
                this.UpdateOnlineTargetParameter();

                // Unbind the parameter
                this.PointerParameter.SelectionWrapper.TargetParameterChanged -= this.OnPointerParameter_TargetParameterChanged;
                if (value)
                {
                    // Bind again if the drive is online
                    this.PointerParameter.SelectionWrapper.TargetParameterChanged += this.OnPointerParameter_TargetParameterChanged;
                }
            }
        }

        #region Overrides
        /// <summary>
        /// Gets a string which represents the terminal.
        /// </summary>
        /// <returns>Terminal string.</returns>
        public override string ToString()
        {
            return "Terminal " + this.Caption;
        }
        #endregion

        /// <summary>
        /// Notifies interested parties when the target parameter of the pointer parameter has changed i.e. when the value has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments for the target parameter changed event.</param>
        private void OnPointerParameter_TargetParameterChanged(object sender, EventArgs e)
        {
            this.UpdateOnlineTargetParameter();
        }

        /// <summary>
        /// Updates the online target parameter depending on whether we are online or 
        /// not.
        /// </summary>
        private void UpdateOnlineTargetParameter()
        {
            // A live parameter is created only while the drive is online and the pointer currently
            // routes to a target; otherwise the value shown is null.
            if (IsDriveOnline && this.PointerParameter.SelectionWrapper.TargetParameter != null)
            {
                string targetParameterName = this.PointerParameter.SelectionWrapper.TargetParameter.Name;
                // A new live parameter is built from the target's name each time, so a change of
                // routing replaces the old object and raises a property change.
                this.OnlineTargetParameter = new LiveInputOutputParameter(targetParameterName, _drive);
            }
            else
            {
                this.OnlineTargetParameter = null;
            }
        }
    }
}
