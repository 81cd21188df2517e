/*
 * Registers the simulated encoder output tool under its GUID and creates a
 * SimulatedEncoderToolInfo for each workspace drive.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.EncoderSimulation
{
    using System;

    using FenveZa.Devices;
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    internal class SimulatedEncoderOutputToolFactory : ToolFactory
    {
        internal static Guid SimulatedEncoderToolGuid = new Guid("{91708A45-E4BE-4548-9F8C-45A9C5982EE0}");

        public SimulatedEncoderOutputToolFactory() : base(SimulatedEncoderToolGuid)
        {
        }

        public override bool IsToolSupported(IDevice device)
        {
            // A drive is supported unless its mode value is 4. With no Mode, the lifted comparison
            // is false, so such a drive still counts as supported.
            return device.Classifier.DeviceType == DeviceType.Drive && !(device.Mode?.Value == 4);
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new SimulatedEncoderToolInfo(device);
        }
    }
}
