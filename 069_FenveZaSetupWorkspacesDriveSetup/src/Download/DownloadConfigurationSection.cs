/*
 * Offers the download step for an offline drive. One command downloads the configuration and
 * brings the drive online, passing the Reset and Save choices, which both start as true. A false
 * result from the workspace drive is logged as an error, and nothing else happens.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public class DownloadConfigurationSection : ToolSectionBase
	{
		private bool _save;
		private bool _reset;

		public bool Save
		{
			get { return _save; }
			set
			{
				if (value == _save) return;
				_save = value;
				OnPropertyChanged();
			}
		}

		public bool Reset
		{
			get { return _reset; }
			set
			{
				if (value == _reset) return;
				_reset = value;
				OnPropertyChanged();
			}
		}

		public ICommand DownloadCommand { get; }

		public DownloadConfigurationSection(IToolInfo parentToolInfo) : base(parentToolInfo)
		{
			Save = true;
			Reset = true;
			DownloadCommand = new DelegateCommand(OnDownloadExecuted);
		}

		private void OnDownloadExecuted()
		{
			// The arguments go as reset first, then save.
			if (!WorkspaceDrive.DownloadAndGoOnline(Reset, Save))
			{
				Logger.Error("Download tool failed to download and GoOnline.");
			}
		}

		public override object Header => SR.DownloadConfigurationSection_Header;
		public override int Index => 2000;
	}
}
