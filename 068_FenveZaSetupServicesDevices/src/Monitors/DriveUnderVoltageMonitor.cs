/*
 * Flags undervoltage when the DriveStatus parameter equals 15 and supplies a message for it that
 * depends on the device family. StartMonitoring subscribes to the parameter's Value changes and
 * checks at once, and each later change runs CheckUndervoltage again. MonitorText is built afresh
 * from the device family on every read and raises no change notification of its own.
 */
using System;
using System.ComponentModel;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Parameters;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Properties;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public sealed class DriveUnderVoltageMonitor : DeviceMonitorBase
    {
        #region Constructors

        public DriveUnderVoltageMonitor(FenveZa.Devices.IDevice device) : base(device)
        {
            GetParameters();
        }

        #endregion

        #region Constants

        /// <summary>
        /// The DriveStatus value that CheckUndervoltage treats as undervoltage.
        /// </summary>
        private const int UnderVoltage = 15;

        #endregion

        #region Private properties

        private IParameter _driveStatusParameter;
        private bool _isUnderVoltage;

        #endregion

        #region Public Monitoring properties

        public bool IsUnderVoltage
        {
            get { return _isUnderVoltage; }
            private set
            {
                if (value != _isUnderVoltage)
                {
                    _isUnderVoltage = value;
                    OnPropertyChanged(nameof(IsUnderVoltage));
                }
            }
        }

        public string MonitorText => GenerateDisplayString();

        private string GenerateDisplayString()
        {
            string displayString;

            // Unidrive gets one string, Commander and GPTD share another, and any other family
            // gets an empty string.
            switch (Device.Classifier.Family.Value)
            {
                case FenveZa.Common.Devices.DeviceFamily.Unidrive:
                    displayString = SR.ClearUndervoltageStringGt8;
                    break;
                case FenveZa.Common.Devices.DeviceFamily.Commander:
                case FenveZa.Common.Devices.DeviceFamily.GPTD:
                    displayString = SR.ClearUndervoltageStringCmC;
                    break;

                default:
                    displayString = string.Empty;
                    break;
            }

            return displayString;
        }


        #endregion

        #region Public properties

        public IParameter DriveStatusParameter
        {
            get { return _driveStatusParameter; }
            private set
            {
                // Raises no notification when object.Equals finds the same parameter.
                if (object.Equals(value, _driveStatusParameter))
                    return;
                _driveStatusParameter = value;
                OnPropertyChanged(nameof(DriveStatusParameter));
            }
        }

        #endregion

        #region Public methods

        public override void StartMonitoring()
        {
            if (DriveStatusParameter != null)
            {
                DriveStatusParameter.PropertyChanged += OnDriveStatusPropertyChanged;
                DriveStatusParameter.SetMonitoring(this, true);
            }
            // Runs even without a parameter, and then leaves IsUnderVoltage false.
            CheckUndervoltage();

        }

        private void CheckUndervoltage()
        {
            // A value of 15 gives true; 14, or a missing parameter, gives false.
            IsUnderVoltage = DriveStatusParameter != null && DriveStatusParameter.Value == UnderVoltage;
        }

        private void OnDriveStatusPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                CheckUndervoltage();
            }
        }

        public override void StopMonitoring()
        {
            // Only unsubscribes and unregisters; IsUnderVoltage keeps its last value after
            // stopping.
            if (DriveStatusParameter != null)
            {
                DriveStatusParameter.PropertyChanged -= OnDriveStatusPropertyChanged;
                DriveStatusParameter.SetMonitoring(this, false);
            }
        }

        #endregion

        #region Protected methods

        protected override void GetParameters()
        {
            // The null-conditional call means a null Device leaves DriveStatusParameter null, and
            // then no undervoltage is ever reported.
            DriveStatusParameter = Device?.Parameter("DriveStatus");
        }

        #endregion
    }
}
