using System.Collections.Generic;
using System.Linq;

using FenveZa.Core.Data;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Tools;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    public partial class DriveSetupViewProvider
    {
        // A drive's views are the Drive Setup tools of its workspace drive that are the drive's own (not its options'),
        // each as the project tree's item for it: the homepages list them by category (Workspace.DriveSetup, Scope,
        // Terminal...) and open them, the setup group showing the drive configuration tool as its setup wizard.
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>(object forObject) where TViewInfo : IViewInfo
        {
            var tools = (forObject as CTItem)?.GetChild<IWorkspaceDriveProvider>()?.WorkspaceDrive?.Tools.Tools;
            return tools == null ? Views.OfType<TViewInfo>()
                : tools.Where(t => t.Context == forObject).Select(t => new DriveSetupViewInfo(t)).OfType<TViewInfo>();
        }

        // The provider hosts no views.
        public IViewHost GetViewHost(IViewHostInfo hostInfo)
        {
            return null;
        }
    }
}
