/*
 * Two tool-info variants for the same EtherCAT setup tool, differing only in how they are
 * categorized and presented. One joins the drive setup workspace and flags itself as an initial
 * tool; the other uses the "Option.Setup" category and its own image. Both forward device and
 * option unchanged to the base.
 */
using System;
using FenveZa.Setup.Tools;
using FenveZa.Common.Utils;
using FenveZa.Devices;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    class DriveSetupEtherCATSetupToolInfo : EtherCATSetupToolInfo, IDriveSetupWorkspaceInfo
    {
        public override string Category { get { return ToolInfoBase.DriveSetupWorkspace; } }

        /// <summary>
        /// Explicit interface implementation, so this flag is reachable only through an
        /// IDriveSetupWorkspaceInfo reference; it is true for every instance.
        /// </summary>
        bool IDriveSetupWorkspaceInfo.InitialTool { get { return true; } }

        public DriveSetupEtherCATSetupToolInfo(IWorkspaceDrive device, IDevice option)
            : base(device, option)
        {
        }
    }
    class StandaloneEtherCATSetupToolInfo : EtherCATSetupToolInfo
    {
        public override string Category { get { return "Option.Setup"; } }

        public override Uri ImageUri
        {
            // The helper is called on every read of the property rather than its result being
            // stored.
            get { return PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Setup.png"); }
        }

        public StandaloneEtherCATSetupToolInfo(IWorkspaceDrive device, IDevice option)
            : base(device, option)
        {
        }
    }
}
