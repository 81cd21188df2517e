using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Dashboard;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using FenveZa.Virgo.Views.Common.ProjectDashboard.Tools;
using FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels;
using SharedSR = FenveZa.Virgo.Views.Common.SharedDashboard.Strings.SR;

namespace FenveZa.Virgo.Views.Common.ProjectDashboard.ViewModels
{
    /// <summary>
    /// The project's drive dashboard: a tab for the drive and one for each slot the project shows, and
    /// the tab of a drive or slot brought to the front on request.
    /// </summary>
    [ExportDriveView("Virgo.Views.Common.ProjectDriveDashboard")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProjectDriveDashboardViewModel : DriveDashboardViewModel, IProjectDashboardHost
    {
        [Import(typeof(ISlotInspector))]
        private ISlotInspector _slotInspector;

        private readonly ProjectDashboardViewFinder _dashboardViewFinder = new ProjectDashboardViewFinder();

        public ProjectDriveDashboardViewModel()
        {
            _dashboardViewFinder.DashboardHost = this;
        }

        protected override IDashboardDeviceViewFinder DashboardViewFinder
        {
            get { return _dashboardViewFinder; }
        }

        /// <summary>
        /// The same slots the project tree shows for the drive.
        /// </summary>
        protected override bool IsSlotVisible(IDevice drive, ISlot slot)
        {
            return _slotInspector.IsSlotVisible(drive, slot);
        }

        protected override void UpdateTitle()
        {
            var drive = PrimaryDevice;
            if (drive != null)
            {
                Title = string.Format(SharedSR.HomepageTitleFormat, drive, drive.DisplayName, drive.Classifier.DeviceName);
            }
        }

        public void SelectDashboardTab(IDevice drive)
        {
            var tab = DashboardTabs?.OfType<DriveTabViewModel>().FirstOrDefault(t => t.Drive == drive);
            if (tab != null)
            {
                SelectedDashboardTab = tab;
            }
        }

        public void SelectDashboardTab(ISlot slot)
        {
            var tab = DashboardTabs?.OfType<SlotTabViewModel>().FirstOrDefault(t => t.Slot == slot);
            if (tab != null)
            {
                SelectedDashboardTab = tab;
            }
        }

        /// <summary>
        /// Releases the homepages the finder took from the container once the tabs have closed them.
        /// </summary>
        public override void OnViewClosed()
        {
            base.OnViewClosed();
            _dashboardViewFinder.ReleaseViews();
        }
    }
}
