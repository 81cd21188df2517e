/*
 * A variant of the simulated encoder info for an option in a slot, with its own GUID and a
 * SourceMenu derived from the slot number.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.EncoderSimulation
{
    using System;
    using FenveZa.Setup.Tools;

    internal class UniversalEncoderSimulatedEncoderToolInfo : SimulatedEncoderToolInfo
    {
		public override Guid Guid => UniversalEncoderSimulatedEncoderOutputToolFactory.UniversalEncoderSimulatedEncoderToolGuid;

        public override void CheckToolStatus()
        {
            var mode = WorkspaceDrive?.Device?.Mode;
            // Only the mode counts here; DriveSupportFeedback is not consulted.
            Visible = mode != null && !(mode.Value == 4);
        }

        public UniversalEncoderSimulatedEncoderToolInfo(IWorkspaceDrive device, Devices.IDevice option)
            : base(device, option)
        {
            // Slot 1 gives a SourceMenu of 15; with no option, the inherited value of 3 stays.
            if (option != null)
			    SourceMenu = option.SlotNumber + 14;
        }
    }
}
