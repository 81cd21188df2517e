/*
 * Describes the download tool for one workspace drive: its identifier, ordering, image, help id
 * and visibility, plus a header that follows the drive's online state. For the drive setup
 * workspace, the header is either the activate header when the drive is online or a cancel string
 * otherwise. The tool is visible only when the drive reports a mode and that mode is not the
 * backup mode.
 */
using System;
using FenveZa.Common.Devices;
using FenveZa.Setup.Resources.Common.Strings;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Common.Utils;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	internal class DownloadToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
	{
		private const long BackupDriveMode = 4;

		public override Guid Guid => DownloadToolFactory.DownloadToolGuid;
		public override int Index => ToolOrder.SetupNode.DownloadSave;

		public override string Category => DriveSetupWorkspace;
		public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Download.png");
		public override string HelpId => "tool-DownloadSave";
		public override ToolType ToolType => ToolType.Setup;

		int IDriveSetupWorkspaceInfo.Index => 10000;

		/// <summary>
		/// This is evaluated on each read, so it tracks the current online state.
		/// </summary>
		object IDriveSetupWorkspaceInfo.Header => WorkspaceDrive?.Device?.OnlineState == OnlineState.Online ? SR.ActivateConfigurationSection_Header : CommonStringsToStringConverter.GetString(CommonStrings.Tool_Cancel);

		public bool InitialTool => true;

		internal DownloadToolInfo(IWorkspaceDrive device) : base(device)
		{
			Header = SR.DownloadToolInfo_Header;
			// Every state except Connecting updates the header: Online picks the activate header,
			// and any other state picks the download header.
			device.Device.OnlineStateChanged += (s, state) =>
			{
				if (state != OnlineState.Connecting)
				{
					OnPropertyChanged(nameof(Header));
					Header = state == OnlineState.Online ? SR.ActivateConfigurationSection_Header : SR.DownloadToolInfo_Header;
				}
			};	
		}

		protected override ITool CreateTool()
		{
			return new DownloadTool(this);
		}

		/// <summary>
		/// Download tool is hidden while the drive is in backup mode or reports no mode.
		/// </summary>
		public override void CheckToolStatus()
		{
			// A null drive, device or mode gives a null mode, which hides the tool.
			var mode = WorkspaceDrive?.Device?.Mode;
			bool isDeviceBackMode = mode?.Value == BackupDriveMode;

			Visible = mode != null && !isDeviceBackMode;
		}
	}
}
