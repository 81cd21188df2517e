using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Common.ProjectDashboard.ViewModels;
using FenveZa.Virgo.Views.Common.SharedDashboard.Tools;

namespace FenveZa.Virgo.Views.Common.ProjectDashboard.Tools
{
    /// <summary>
    /// Finds the homepages exported for the "Project" activity; an option module with none gets the
    /// project's fallback option dashboard, and an empty slot gets no view.
    /// </summary>
    internal class ProjectDashboardViewFinder : DashboardViewFinder
    {
        protected override string ActivityName
        {
            get { return "Project"; }
        }

        protected override IDashboardDeviceView GetFallbackView()
        {
            return new ProjectFallbackOptionDashboardViewModel();
        }

        protected override IDashboardDeviceView FindDashboardViewForEmptySlot(IDevice parentDrive, ISlot slot)
        {
            // Nothing is shown for an empty slot; its tab is titled as empty by the slot tab.
            return null;
        }
    }
}
