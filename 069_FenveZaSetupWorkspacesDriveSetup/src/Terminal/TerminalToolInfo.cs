using System;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Devices.Overview;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using ICommand = System.Windows.Input.ICommand;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal
{
    /// <summary>
    /// TerminalToolInfo class
    /// </summary>
    public class TerminalToolInfo : ToolInfoBase
    {
        /// <summary>
        /// TerminalToolInfo AbstractToolInfo.Guid implementation
        /// </summary>
        public override Guid Guid => TerminalToolFactory.TerminalGuid;

        /// <summary>
        /// TerminalToolInfo AbstractToolInfo.Index implementation
        /// </summary>
        public override int Index { get { return ToolOrder.TerminalOverview; } }

        /// <summary>
        /// TerminalToolInfo AbstractToolInfo.CategoryImplementation
        /// </summary>
        public override string Category { get { return "Terminal"; } }

        /// <summary>
        /// IToolInfo.Type
        /// </summary>
        public override ToolType ToolType
        {
            get { return ToolType.Setup; }
        }

        /// <summary>
        /// TerminalToolInfo IToolInfo.ImageUri implementation
        /// </summary>
        public override Uri ImageUri
        {
            get { return Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Terminals.png"); }
        }

        /// <summary>
        /// TerminalToolInfo AbstractToolInfo.CreateTool implementation
        /// </summary>
        /// <returns>The created TerminalTool instance.</returns>
        protected override ITool CreateTool()
        {
            return new TerminalTool(this);
        }

        /// <summary>
        /// TerminalToolInfo constructor
        /// </summary>
        /// <param name="device">IDevice object.</param>
        public TerminalToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            Header = SR.TerminalToolInfo_Header;
        }

        /// <summary>
        /// Gets an overriden section to be displayed by the requesting tool
        /// </summary>
        /// <param name="requestingToolGuid">Guid of the tool that wants to display data</param>
        /// <returns>Overriden tool section</returns>
        public override IToolSection GetSection(Guid requestingToolGuid)
        {
            // The enable/run section replaces the default only for the drive overview control. It
            // also requires the drive to be online and its health to be a DriveHealth that is not
            // tripped; a null health fails the pattern.
            if (requestingToolGuid == DriveOverviewControl.Guid && DeviceHelper.IsOnline(WorkspaceDrive) &&
                WorkspaceDrive.DriveHealth is DriveHealth health &&
                !health.IsTripped)
                    return new DriveOverview.DriveEnableSection(this);

            // Any other requester, or an offline, tripped or unknown-health drive, gets the base
            // section.
            return base.GetSection(requestingToolGuid);
        }
    }
}
