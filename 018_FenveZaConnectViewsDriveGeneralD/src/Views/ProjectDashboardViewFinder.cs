using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Common.SharedDashboard.Tools;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    /// <summary>
    /// Resolves dashboard views within the "Project" activity, with no fallback view.
    /// </summary>
    internal class ProjectDashboardViewFinder : DashboardViewFinder
    {
        protected override string ActivityName { get { return "Project"; } }

        protected override IDashboardDeviceView GetFallbackView()
        {
            return null;
        }

        // Used to get an appropriate view when drive parent doesn't have a card in the expected option slot.
        protected override IDashboardDeviceView FindDashboardViewForEmptySlot(IDevice parentDrive, ISlot slot)
        {
            // An empty option slot yields null, so no dashboard view is offered for that slot.
            return null;
        }
    }
}
