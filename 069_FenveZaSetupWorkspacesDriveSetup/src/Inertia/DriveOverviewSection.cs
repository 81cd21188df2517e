/*
 * Defines the motor load inertia tool as two factories on one abstract factory and Guid, plus tool
 * infos whose visibility follows the drive mode and the ControlMode and RfcFbckMode parameters.
 * The constructor subscribes to those parameters, and each change to their Value reruns
 * CheckToolStatus, which sets Visible and then runs the base check. CreateTool opens an
 * AutotuneTool rather than a tool of its own.
 */
using System;
using FenveZa.Common.Devices;
using FenveZa.Setup.Tools;
using Header = FenveZa.Setup.Workspaces.DriveSetup.Properties.SR;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Inertia
{
    internal class DriveSetupMotorLoadInertiaToolFactory : MotorLoadInertiaToolFactory, IDriveSetupToolFactory
    {
        /// <summary>
        /// ToolManager.GetToolFactories returns this factory only when it is asked for children of
        /// the setup tool.
        /// </summary>
        public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DriveSetupMotorLoadInertiaToolInfo(device);
        }
    }

    /// <summary>
    /// Standalone variant, at the root of the standalone tools beside standalone autotune.
    /// </summary>
    internal class StandaloneMotorLoadInertiaToolFactory : MotorLoadInertiaToolFactory, IStandaloneToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new StandaloneMotorLoadInertiaToolInfo(device);
        }
    }

    internal abstract class MotorLoadInertiaToolFactory : ToolFactory
    {
        /// <summary>
        /// MotorLoadInertiaToolInfo.Guid returns this same value, so both variants resolve to one
        /// tool in Guid lookups.
        /// </summary>
        internal static Guid MotorLoadInertiaToolGuid = new Guid("{927B1AD8-61AD-41B9-9319-08B7AD9F1BB3}");

        protected MotorLoadInertiaToolFactory() : base(MotorLoadInertiaToolGuid)
        {
        }
    }

    internal class DriveSetupMotorLoadInertiaToolInfo : MotorLoadInertiaToolInfo, IDriveSetupWorkspaceInfo
    {
        bool IDriveSetupWorkspaceInfo.InitialTool => true;

        internal DriveSetupMotorLoadInertiaToolInfo(IWorkspaceDrive device) : base(device) { }
    }

    internal class StandaloneMotorLoadInertiaToolInfo : MotorLoadInertiaToolInfo
    {
        override public string Category => "Root.SetupTools";
        /// <summary>
        /// Because ToolCollection sorts by Index, 141 places this entry directly after standalone
        /// autotune at 140.
        /// </summary>
        override public int Index => 141;

        public StandaloneMotorLoadInertiaToolInfo(IWorkspaceDrive device) : base(device) { }
    }

    internal abstract class MotorLoadInertiaToolInfo : ToolInfoBase
    {

        public override ToolOnlineMode OnlineMode => ToolOnlineMode.Offline;
        /// <summary>
        /// Start as the parameters fetched in the constructor, and CheckToolStatus replaces them
        /// with freshly fetched ones.
        /// </summary>
        private FenveZa.Parameters.IParameter _controlMode { get; set; }
        private FenveZa.Parameters.IParameter _rfcFeedbackMode { get; set; }
        /// <summary>
        /// These constants are compared with raw parameter values in IsInertiaValid, and
        /// UnidriveM702 is a product code passed to Products.IsOneOf.
        /// </summary>
        private const int Sensorless = 1;
        private const int SensorlessNoMax = 3;
        private const int PMClosedLoop = 8;
        private const int UnidriveM702 = 771;

        internal MotorLoadInertiaToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = Properties.SR.MotorLoadInertiaToolInfo_Header;

            // Only an M702 watches ControlMode, because IsInertiaValid judges that product by
            // ControlMode alone. Every device watches RfcFbckMode.
            if (FenveZa.Devices.Products.IsOneOf(device.Device.Classifier, UnidriveM702))
            {
                _controlMode = device?.Device?.Parameter("ControlMode");
                if (_controlMode != null)
                {
                    _controlMode.PropertyChanged += Parameter_PropertyChanged;
                }
            }

            _rfcFeedbackMode = device?.Device?.Parameter("RfcFbckMode");
            if (_rfcFeedbackMode != null)
            {
                _rfcFeedbackMode.PropertyChanged += Parameter_PropertyChanged;
            }
        }

        public override Guid Guid => MotorLoadInertiaToolFactory.MotorLoadInertiaToolGuid;
        public override int Index => ToolOrder.SetupNode.Inertia;
        public override string Category => ToolInfoBase.DriveSetupWorkspace;
        public override Uri ImageUri => Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/MotorLoadInertia.png");
        public override string HelpId => "tool-InertiaTuning";

        public override ToolType ToolType => ToolType.Supplementary;

        protected override ITool CreateTool()
        {
            return new AutoTune.AutotuneTool(this);
        }

        public override void CheckToolStatus()
        {
            var feedbackMode = WorkspaceDrive?.Device?.Parameter("RfcFbckMode");
            var controlMode = WorkspaceDrive?.Device?.Parameter("ControlMode");

            // Visible is set before base.CheckToolStatus runs, so the base check sees the value
            // derived from the parameters.
            Visible = InClosedLoopWithFeedback(feedbackMode, controlMode);
            _controlMode = controlMode;
            _rfcFeedbackMode = feedbackMode;

            base.CheckToolStatus();
        }

        private bool InClosedLoopWithFeedback(FenveZa.Parameters.IParameter feedbackMode, FenveZa.Parameters.IParameter controlMode)
        {
            // When the mode is missing, or is any mode other than the three closed-loop ones, the
            // tool is hidden without the parameters being read.
            if (WorkspaceDrive?.Device?.Mode is FenveZa.Devices.IMode m)
            {
                var drivemode = (DriveModes)m.Value;

                switch (drivemode)
                {
                    case DriveModes.Closed:
                    case DriveModes.ClosedCurrent:
                    case DriveModes.ClosedUVF:
                        // A parameter that is missing passes null here, and IsInertiaValid treats
                        // that as not valid.
                        return IsInertiaValid(feedbackMode?.Value, controlMode?.Value);
                    default:
                        return false;
                }
            }
            else
                return false;
        }

        private bool IsInertiaValid(FenveZa.Parameters.Values.PValue? feedbackMode, FenveZa.Parameters.Values.PValue? controlMode)
        {
            // On an M702 the feedback mode is ignored, and the tool shows only when ControlMode
            // equals 8. A missing ControlMode value makes the comparison false.
            if (Devices.Products.IsOneOf(WorkspaceDrive?.Device?.Classifier, UnidriveM702))
            { return controlMode == PMClosedLoop; }
            else if (feedbackMode != null)
            {
                // For example, on a drive that is not an M702 in Closed mode, a feedback value of
                // 3 hides the tool, while 0 shows it.
                return ((feedbackMode != Sensorless) && (feedbackMode != SensorlessNoMax));
            }
            else
                return false;
        }

        private void Parameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property notifications are ignored. A Value change reruns the full check,
            // which fetches both parameters again.
            if (e.PropertyName == "Value")
            {
                CheckToolStatus();
            }
        }
    }
}
