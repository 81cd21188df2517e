using System.Collections.Generic;
using System.Linq;

using FenveZa.Services.UI.Views;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    public partial class DriveSetupViewProvider
    {
        // The provider lists no views (see Views), so none is listed for any object either.
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>(object forObject) where TViewInfo : IViewInfo
        {
            return Views.OfType<TViewInfo>();
        }

        // The provider hosts no views.
        public IViewHost GetViewHost(IViewHostInfo hostInfo)
        {
            return null;
        }
    }
}
