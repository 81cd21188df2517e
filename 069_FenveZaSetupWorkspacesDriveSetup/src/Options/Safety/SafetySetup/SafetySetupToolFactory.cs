/*
 * Registers the safety setup GUID under the slot tool parent. Because IsToolSupported is always
 * false, the support check never admits it, though CreateToolInfo still builds a
 * SafetySetupToolInfo if called directly.
 */
using System;
using System.Linq;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.SafetySetup
{
    internal class SafetySetupToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

        public override bool IsToolSupported(Devices.IDevice device)
        {
            // Placeholder tool factory. We never instantiate anything from here 
            return false;

        }

        /// <summary>
        /// Also returned by SafetySetupToolInfo.Guid.
        /// </summary>
        internal static Guid SafetySetupToolGuid = new Guid("{A74C9604-0FA5-4AF9-B49D-61A4F140395C}");

        public SafetySetupToolFactory() : base(SafetySetupToolGuid)
        {
            
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, Devices.IDevice option)
        {
            return new SafetySetupToolInfo(device, option);
        }
    }
}
