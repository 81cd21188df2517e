/*
 * Offers the simulated encoder tool for matching option devices, places it under the slot tool,
 * and creates infos that carry the option device.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.EncoderSimulation
{
using System;

using Devices;

using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using Options;

class UniversalEncoderSimulatedEncoderOutputToolFactory : SimulatedEncoderOutputToolFactory
{
    public static Guid UniversalEncoderSimulatedEncoderToolGuid = new Guid("{4FCE5628-9338-4980-BBFE-4C3E10F08C81}");

    public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

    public override bool IsToolSupported(IDevice device)
    {
        // The classifier must match 65642 through IsOneOf and the mode value must not be 4; a
        // missing Mode still passes.
        return device.Classifier.IsOneOf(65642) && !(device.Mode?.Value == 4);
    }

	public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
	{
		return new UniversalEncoderSimulatedEncoderToolInfo(device, option);
	}
}
}
