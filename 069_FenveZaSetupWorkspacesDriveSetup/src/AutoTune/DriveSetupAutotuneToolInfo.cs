/*
 * Holds two autotune tool-info variants. The standalone one moves to "Root.SetupTools" at index
 * 140, just ahead of standalone inertia at 141. The drive-setup one keeps the base placement and
 * marks itself as an initial tool.
 */
using System;
using System.Windows;
using FenveZa.Setup.Tools;
using Header = FenveZa.Setup.Workspaces.DriveSetup.Properties.SR;


namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.AutoTune
{
    internal class StandaloneAutotuneToolInfo : AutotuneToolInfo
    {
        override public string Category => "Root.SetupTools";
        override public int Index => 140;

        internal StandaloneAutotuneToolInfo(IWorkspaceDrive device) : base(device) { }
    }

    internal class DriveSetupAutotuneToolInfo : AutotuneToolInfo, IDriveSetupWorkspaceInfo
    {
        bool IDriveSetupWorkspaceInfo.InitialTool => true;

        internal DriveSetupAutotuneToolInfo(IWorkspaceDrive device) : base(device) { }

    }


}
