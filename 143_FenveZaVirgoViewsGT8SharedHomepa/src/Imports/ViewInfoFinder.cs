/*
 * Selects the view infos of one activity view type that apply to a device, sorted by category
 * index and classified as a view, a tool or neither.
 */
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using System.Collections.ObjectModel;
using System.Linq;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    public abstract class ViewInfoFinder<TActivityView> : IViewInfoFinder where TActivityView : IActivityView
    {
        /// <summary>
        /// Views not implementing IDeviceViewInfo are None; device views in the parameter,
        /// monitoring or diagnostics categories are View, and any other category is Tool.
        /// </summary>
        private static ViewInfoType GetViewInfoType(TActivityView homepageView)
        {
            return (homepageView as IDeviceViewInfo) != null
                ? homepageView.Category == "Root.ParameterViews" || homepageView.Category == "Root.Monitoring" ||
                  homepageView.Category == "Root.Diagnostics"
                    ? ViewInfoType.View
                    : ViewInfoType.Tool
                : ViewInfoType.None;
        }

        public Collection<ViewInfoAndCommand> GetViewInfoAndCommands(ViewInfoType viewInfoType, IViewManager viewManager, IDevice drive)
        {
            var result = new Collection<ViewInfoAndCommand>();

            foreach (var view in viewManager.GetViewInfos<TActivityView>().OrderBy(t => t.CategoryIndex))
            {
                // The IDeviceViewInfo cast runs only after the type check passes, so a request for
                // Tool or View reaches it only for views implementing that interface.
                if (GetViewInfoType(view) == viewInfoType && ((IDeviceViewInfo) view).IsViewApplicableForDevice(drive))
                {
                    result.Add(new ViewInfoAndCommand(new ViewInfoContext(view, drive)));
                }
            }

            return result;
        }
    }

    public interface IViewInfoFinder
    {

        Collection<ViewInfoAndCommand> GetViewInfoAndCommands(ViewInfoType viewInfoType, IViewManager viewManager, IDevice drive);
    }

    public enum ViewInfoType
    {
        None,
        Tool,
        View
    }
}
