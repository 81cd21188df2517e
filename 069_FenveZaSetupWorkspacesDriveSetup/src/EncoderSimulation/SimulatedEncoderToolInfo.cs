/*
 * Describes the simulated encoder tool for one workspace drive, optionally tied to an option
 * device, and builds an EncoderSimulationTool from itself. CheckToolStatus decides visibility from
 * the drive's mode and feedback support before running the base check.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.EncoderSimulation
{
    using System;

    using Devices;

    using FenveZa.Common.Utils;
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    internal class SimulatedEncoderToolInfo : ToolInfoBase
    {
        public SimulatedEncoderToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = SR.SimulatedEncoderToolInfo_Header;
        }

        public SimulatedEncoderToolInfo(IWorkspaceDrive device, IDevice option) : base(device, option)
        {
            Header = SR.SimulatedEncoderToolInfo_Header;
        }

        /// <summary>
        /// This default value is copied into EncoderSimulationTool.SourceMenu; subclasses may
        /// replace it in their constructor.
        /// </summary>
        public int SourceMenu = 3;

        public override Guid Guid => SimulatedEncoderOutputToolFactory.SimulatedEncoderToolGuid;
        public override int Index => ToolOrder.SimulatedEncoder;

        public override string Category => "SimulatedEncoder";

        public override string HelpId => "tool-EncoderSimulation";

        public override ToolType ToolType => ToolType.Document;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/SimulatedEncoder.png");

        protected override ITool CreateTool()
        {
            return new EncoderSimulationTool(this);
        }

        public override void CheckToolStatus()
        {
            var mode = WorkspaceDrive?.Device?.Mode;
            // Visibility needs all three conditions: a mode is present, DriveSupportFeedback()
            // returns true and the mode value is not 4. A drive with no mode is hidden here, while
            // the factory's support check still accepts it.
            Visible = mode != null && DriveSupportFeedback() && !(mode.Value == 4);
            base.CheckToolStatus();
        }
    }
}
