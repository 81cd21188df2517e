/*
 * Two factories for the onboard-slot node that share one GUID and one support check from the
 * abstract base. They differ only in the factory interface used as the type argument of
 * OnboardSlotToolInfo.
 */
using System.Linq;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    internal class DriveSetupOnboardOptionToolFactory : OnboardOptionToolFactory, IDriveSetupToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new OnboardSlotToolInfo<IDriveSetupToolFactory>(device);
        }
    }

    internal class StandaloneOnboardOptionToolFactory : OnboardOptionToolFactory, IStandaloneToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new OnboardSlotToolInfo<IStandaloneToolFactory>(device);
        }
    }

    internal abstract class OnboardOptionToolFactory : ToolFactory
    {
        internal static System.Guid OnboardOptionToolGuid = new System.Guid("{6923C0B0-0B53-40D6-AD57-A4B8E04F7EE2}");

        protected OnboardOptionToolFactory() : base(OnboardOptionToolGuid)
        {
        }

        public override bool IsToolSupported(Devices.IDevice device)
        {
            // Only the first onboard slot is considered. A drive with no onboard slot gets null
            // from FirstOrDefault, so the check is false, and so is an empty onboard slot.
            return device.Slots.FirstOrDefault(s => s.SlotType == Slots.SlotType.Onboard)?.Device != null;
        }
    }
}
