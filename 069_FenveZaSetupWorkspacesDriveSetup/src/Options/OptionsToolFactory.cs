/*
 * Factories for the Options node. Both variants build an OptionsToolInfo typed by their factory
 * interface, and the shared base supports any non-null device that has at least one slot.
 */
using System;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    public class DriveSetupOptionsToolFactory : OptionsToolFactory, IDriveSetupToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new OptionsToolInfo<IDriveSetupToolFactory>(device);
        }
    }

    public class StandaloneOptionsToolFactory : OptionsToolFactory, IStandaloneToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new OptionsToolInfo<IStandaloneToolFactory>(device);
        }
    }

    public class OptionsToolFactory : ToolFactory
    {
        public static Guid OptionsToolGuid = new Guid("{2AE57A47-34DE-4FC6-BDB5-9F253B129572}");

        public OptionsToolFactory() : base (OptionsToolGuid)
        {
        }

        public override bool IsToolSupported(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            // Onboard slots count here too, but OptionsToolInfo adds children only for Standard
            // slots. A drive with only an onboard slot therefore gets an Options node with no
            // children, which its CheckToolStatus then hides.
            return device.Slots.Any();
        }
    }
}
