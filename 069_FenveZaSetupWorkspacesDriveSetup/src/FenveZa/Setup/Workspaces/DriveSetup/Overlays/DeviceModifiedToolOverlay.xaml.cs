/*
 * Overlay offering two commands for a workspace drive. Download finds the drive's download tool,
 * starts its download and closes the overlay; Continue only closes it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Setup.Controls;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Download;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using System.Linq;

namespace FenveZa.Setup.Workspaces.DriveSetup.Overlays
{
    public partial class DeviceModifiedToolOverlay : CTOverlay
    {
        public IWorkspaceDrive WorkspaceDrive { get; }

        public ICommand DownloadCommand { get; }

        public ICommand ContinueCommand { get; }

        public DeviceModifiedToolOverlay(IWorkspaceDrive workspaceDrive)
        {
            this.WorkspaceDrive = workspaceDrive;
            this.DownloadCommand = new DelegateCommand(this.OnDownloadExecute);
            this.ContinueCommand = new DelegateCommand(this.OnContinueExecute);
            // The command properties have no change notification, so they are assigned before the
            // markup is loaded.
            this.InitializeComponent();
        }

        private void OnContinueExecute()
        {
            this.CloseOverlay();
        }

        private void OnDownloadExecute()
        {
            // If no DownloadToolInfo exists, or its content is not a DownloadTool, nothing happens
            // and the overlay stays open.
            var downloadTool = this.WorkspaceDrive.Tools.FirstOrDefault(t => t is DownloadToolInfo)?.Content as DownloadTool;
            if (downloadTool != null)
            {
                downloadTool.StartDownload();
                this.CloseOverlay();
            }
        }
    }
}
