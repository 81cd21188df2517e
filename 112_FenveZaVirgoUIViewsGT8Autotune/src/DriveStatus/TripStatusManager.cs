using System;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;


namespace FenveZa.Virgo.UI.Views.GT8.Autotune.DriveStatus
{
    /// <summary>
    /// Handles updating parameters and events relating to the drive trip status of the drive
    /// </summary>
    internal class TripStatusManager
    {
        /// <summary>
        /// Starts as false, so a first status value other than 9 raises no change event.
        /// </summary>
        private bool _isTripped;

        /// <summary>
        /// Event raised when the IsTripped property changes
        /// </summary>
        public event EventHandler<BitStatusChangedEventArgs> IsTrippedChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the drive is tripped
        /// </summary>
        public bool IsTripped
        {
            get
            {
                return _isTripped;
            }

            set
            {
                if (_isTripped != value)
                {
                    // The field is updated before handlers run, so a handler that reads IsTripped
                    // sees the new value. Setting the same value again raises nothing.
                    _isTripped = value;
                    EventHandler<BitStatusChangedEventArgs> handler = IsTrippedChanged;
                    if (handler != null)
                    {
                        handler(this, new BitStatusChangedEventArgs(value));
                    }
                }
            }
        }

        /// <summary>
        /// Initialise the drive trip status object
        /// </summary>
        /// <param name="parameterFactory">the factory responsible for creating parameter objects </param>
        internal void Initialise(ParameterFactory parameterFactory)
        {
            var driveStatus = parameterFactory.CreateConfigParameter("DriveStatus");
            driveStatus.ParameterValueChanged += OnDriveStatusParameter_ParameterValueChanged;
        }

        private void OnDriveStatusParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Only a drive status of exactly 9 counts as tripped. Any other value clears the
            // tripped state.
            const int tripStatus = 9;
            IsTripped = e.NewValue.AsInt == tripStatus;
        }
    }
}
