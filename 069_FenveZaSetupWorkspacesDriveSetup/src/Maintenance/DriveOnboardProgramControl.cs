/*
 * Shows a drive's onboard program parameters in a WPF control that is visible only when the
 * connected device has the enable parameter. When the base class reports a device change,
 * OnDeviceChanged stops monitoring each parameter held for the old device and clears the five
 * properties. It then looks up each parameter on the new device by name and starts monitoring it,
 * with this control as the subscriber. Property change notifications let bindings follow each
 * swap.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using System.Threading.Tasks;
using System.Windows;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Maintenance
{
    public class DriveOnboardProgramControl : FenveZa.Setup.Controls.Devices.DeviceControlBase
    {
        /// <summary>
        /// Names passed to IDevice.Parameter to look up each value. The code treats a null result
        /// as the device lacking that parameter, and only the enable name decides whether the
        /// control is shown.
        /// </summary>
        const string ProgramEnableMacro = "OupEnable";
        const string ProgramStatusMacro = "OupStatus";
        const string ProgramBackgroundTaskMacro = "OupBackgroundTasksPerSecond";
        const string ProgramClockTimeUsedMacro = "OupTimedTaskTimeUsed";
        const string ProgramClockScheduledIntervalMacro = "OupTimedTaskScheduleRate";

        IParameter _programStatus;
        /// <summary>
        /// Gets the program enable parameter.
        /// </summary>
        public IParameter ProgramEnable
        {
            get { return _programEnable; }
            private set
            {
                // Skips the notification when the same parameter is assigned again, so rebinding
                // to an equal instance raises no PropertyChanged.
                if (Equals(value, _programEnable))
                    return;

                _programEnable = value;

                OnPropertyChanged(nameof(ProgramEnable));
            }
        }
        

        IParameter _programEnable;
        /// <summary>
        /// Gets the program status parameter.
        /// </summary>
        public IParameter ProgramStatus
        {
            get { return _programStatus; }
            private set
            {
                if (Equals(value, _programStatus))
                    return;

                _programStatus = value;

                OnPropertyChanged(nameof(ProgramStatus));
            }
        }


        IParameter _programBackgroundTask;
        /// <summary>
        /// Gets the program background task parameter.
        /// </summary>
        public IParameter ProgramBackgroundTask
        {
            get { return _programBackgroundTask; }
            private set
            {
                if (Equals(value, _programBackgroundTask))
                    return;

                _programBackgroundTask = value;

                OnPropertyChanged(nameof(ProgramBackgroundTask));
            }
        }


        IParameter _programClockTimeUsed;
        /// <summary>
        /// Gets the program clock time used parameter.
        /// </summary>
        public IParameter ProgramClockTimeUsed
        {
            get { return _programClockTimeUsed; }
            private set
            {
                if (Equals(value, _programClockTimeUsed))
                    return;

                _programClockTimeUsed = value;

                OnPropertyChanged(nameof(ProgramClockTimeUsed));
            }
        }
        

        IParameter _programClockScheduledInterval;
        /// <summary>
        /// Gets the program clock scheduled interval parameter.
        /// </summary>
        public IParameter ProgramClockScheduledInterval
        {
            get { return _programClockScheduledInterval; }
            private set
            {
                if (Equals(value, _programClockScheduledInterval))
                    return;

                _programClockScheduledInterval = value;

                OnPropertyChanged(nameof(ProgramClockScheduledInterval));
            }
        }

        static DriveOnboardProgramControl()
        {
            // Points the default style key at this type so WPF applies the theme style keyed by
            // DriveOnboardProgramControl instead of the base control's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DriveOnboardProgramControl), new FrameworkPropertyMetadata(typeof(DriveOnboardProgramControl)));
        }

        /// <summary>
        /// Teardown runs before lookup so monitoring registered with this control is released on
        /// the old parameters even when the new device is null. Setting each property to null also
        /// raises PropertyChanged, so bound elements stop showing old values.
        /// </summary>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (ProgramEnable != null)
            {
                ProgramEnable.SetMonitoring(this, false);
                ProgramEnable = null;
            }

            if (ProgramStatus != null)
            {
                ProgramStatus.SetMonitoring(this, false);
                ProgramStatus = null;
            }

            if (ProgramBackgroundTask != null)
            {
                ProgramBackgroundTask.SetMonitoring(this, false);
                ProgramBackgroundTask = null;
            }

            if (ProgramClockTimeUsed != null)
            {
                ProgramClockTimeUsed.SetMonitoring(this, false);
                ProgramClockTimeUsed = null;
            }

            if (ProgramClockScheduledInterval != null)
            {
                ProgramClockScheduledInterval.SetMonitoring(this, false);
                ProgramClockScheduledInterval = null;
            }

            // With no new device, all five properties stay null after the teardown above. Each
            // lookup may return null, so monitoring is started only on parameters that were found.
            if (newDevice != null)
            {
                ProgramEnable = newDevice.Parameter(ProgramEnableMacro);
                ProgramEnable?.SetMonitoring(this, true);

                ProgramStatus = newDevice.Parameter(ProgramStatusMacro);
                ProgramStatus?.SetMonitoring(this, true);

                ProgramBackgroundTask = newDevice.Parameter(ProgramBackgroundTaskMacro);
                ProgramBackgroundTask?.SetMonitoring(this, true);

                ProgramClockTimeUsed = newDevice.Parameter(ProgramClockTimeUsedMacro);
                ProgramClockTimeUsed?.SetMonitoring(this, true);

                ProgramClockScheduledInterval = newDevice.Parameter(ProgramClockScheduledIntervalMacro);
                ProgramClockScheduledInterval?.SetMonitoring(this, true);
            }

            // SetCurrentValue changes Visibility without replacing a binding or style setter on
            // it. Example: if the lookup finds status but returns null for the enable name, the
            // control still collapses, since only ProgramEnable is checked.
            SetCurrentValue(VisibilityProperty, ProgramEnable == null ? Visibility.Collapsed : Visibility.Visible);

            // The base handler runs last, after the parameters for the new device are in place.
            return base.OnDeviceChanged(oldDevice, newDevice);
        }
    }
}
