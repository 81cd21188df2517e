/*
 * Hosts the tuning control as a tool and sets it up for either gain autotuning or motor load
 * inertia measurement. The constructor picks the mode from the exact runtime type of the tool
 * info. It then initialises the control with a setup type derived from the drive's mode, and in
 * inertia mode it clears the control's overlay. Closing is refused while a run is in progress and
 * not already cancelling; a close request then shows a warning and returns what cancelling the run
 * reports.
 */
using System;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Controls.Tuning;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Inertia;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.AutoTune
{
    public partial class AutotuneTool : ToolUserControl
    {
        public AutotuneTool(IToolInfo info) : base(info, null)
        {
            InitializeComponent();

            // The mode must be set before the overlay check below reads it, and it is based on the
            // info's runtime type rather than its declared type.
            AutoTuneMode = DetermineAutoTuneMode(info.GetType());

            AutoTuneControl.Initialise(GetAutotuneType());

            if (AutoTuneMode == AutoTuneMode.Inertia && AutoTuneControl.Overlay != null)
            {
                AutoTuneControl.Overlay = null;
            }
        }

        public AutoTuneMode _autoTuneMode; // backing field
        public AutoTuneMode AutoTuneMode
        {
            get { return _autoTuneMode; }
            set
            {
                // An equal value returns early, so assigning the same mode again raises no change
                // notification.
                if (Equals(value, _autoTuneMode)) return;
                _autoTuneMode = value;
                OnPropertyChanged("AutoTuneMode");
            }
        }

        /// <summary>
        /// Matching uses exact type equality, so a subclass of any listed info type, or any
        /// unlisted type, falls through to the AutoTune default.
        /// </summary>
        private AutoTuneMode DetermineAutoTuneMode(Type type)
        {
            if (type == typeof(AutotuneToolInfo))
            {
                return AutoTuneMode.AutoTune;
            }
            if (type == typeof(DriveSetupAutotuneToolInfo))
            {
                return AutoTuneMode.AutoTune;
            }
            if (type == typeof(StandaloneAutotuneToolInfo))
            {
                return AutoTuneMode.AutoTune;
            }
            // motor load inertia
            if (type == typeof(MotorLoadInertiaToolInfo))
            {
                return AutoTuneMode.Inertia;
            }
            if (type == typeof(DriveSetupMotorLoadInertiaToolInfo))
            {
                return AutoTuneMode.Inertia;
            }
            if (type == typeof(StandaloneMotorLoadInertiaToolInfo))
            {
                return AutoTuneMode.Inertia;
            }
            return AutoTuneMode.AutoTune;
        }

        #region Implementation of ITool

        /// <summary>
        /// A run that is already cancelling does not block closing.
        /// </summary>
        public override bool OnCanClose()
        {
            if (AutoTuneControl != null && AutoTuneControl.AutotuneInProgress && !AutoTuneControl.IsCancelling)
            {
                return false;
            }

            return true;
        }

        public override bool OnCloseRequested(bool force = false)
        {
            if (!OnCanClose())
            {
                ThemedMessageBox.Show(SR.MotorLoadInertiaTool_InProgressMessage, SR.AutotuneTool_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                // The close goes ahead only if cancelling returns true, and the user is warned
                // before the cancel is attempted.
                return AutoTuneControl.CancelAutotune();
            }
            return true;
        }

        private AutoTuneControl.T_SETUP_TYPE GetAutotuneType()
        {
            // The mode value is cast through int to the enum, so any value other than Servo,
            // Spindle or LinearMotor gives the uninitialised setup type.
            switch ((DriveModes)(int)Device.Mode.Value)
            {
                case DriveModes.Servo:
                    return AutoTuneControl.T_SETUP_TYPE.DS_AUTOTUNE_SERVO;
                case DriveModes.Spindle:
                    return AutoTuneControl.T_SETUP_TYPE.DS_AUTOTUNE_SPINDLE;
                case DriveModes.LinearMotor:
                    return AutoTuneControl.T_SETUP_TYPE.DS_AUTOTUNE_LINEAR;
                default:
                    return AutoTuneControl.T_SETUP_TYPE.DS_AUTOTUNE_UNINITIALISED;
            }
        }
        #endregion
    }
}
