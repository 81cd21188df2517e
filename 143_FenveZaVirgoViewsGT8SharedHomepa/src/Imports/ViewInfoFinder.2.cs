using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Imports
{
    /// <summary>
    /// Provides the logic specific to finding ViewInfos that are compatible with the homepage
    /// </summary>
    public abstract class ViewInfoFinder<TActivityView> : IViewInfoFinder
        where TActivityView : IActivityView
    {
        /// <summary>
        /// Returns a collection of ViewInfos
        /// </summary>
        public Collection<ViewInfoAndCommand> GetViewInfoAndCommands(ViewInfoType viewInfoType, IViewManager viewManager, IDevice drive)
        {
            Collection<ViewInfoAndCommand> foundViews = new Collection<ViewInfoAndCommand>();

            // Entries are sorted by CategoryIndex before filtering; OrderBy keeps entries with
            // equal indexes in the manager's order.
            foreach (TActivityView homepageView in viewManager.GetViewInfos<TActivityView>().OrderBy(t => t.CategoryIndex))
            {
                // An entry that is not an IDeviceViewInfo is classed as None and never matches
                // Tool or View, so the cast below only runs on IDeviceViewInfo entries.
                if (GetViewInfoType(homepageView) == viewInfoType)
                {
                    //If this is a valid view, add it to the collection
                    if ((homepageView as IDeviceViewInfo).IsViewApplicableForDevice(drive))
                    {
                        // Every entry is wrapped with the drive it was checked against, so its
                        // command refers to that device.
                        foundViews.Add(new ViewInfoAndCommand(new ViewInfoContext(homepageView, drive)));
                    }
                }
            }

            return foundViews;
        }        

        /// <summary>
        /// GetViewInfoType - classifies the homepageview based on it's category heirarchy
        /// </summary>
        private static ViewInfoType GetViewInfoType(TActivityView homepageView)
        {
            ViewInfoType result = ViewInfoType.None;
            if (homepageView is IDeviceViewInfo)
            {
                // Only these three exact, case-sensitive category strings count as views. Any
                // other category, subcategory or null makes the entry a tool.
                result = ((homepageView.Category == "Root.ParameterViews") ||
                          (homepageView.Category == "Root.Monitoring") ||
                          (homepageView.Category == "Root.Diagnostics")) ? ViewInfoType.View : ViewInfoType.Tool;
            }

            return result;
        }
    }
}
