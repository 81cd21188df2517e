/*
 * Dashboard tab for the drive itself. It takes slot number 0, reports the drive as its selection
 * and has no context menu commands. On construction it asks the view finder for the drive's
 * homepage view model.
 */
namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.Views.Common.SharedDashboard.Strings;

    public class DriveTabViewModel : DashboardTabViewModel
    {
        private readonly IDevice _drive;

        public DriveTabViewModel(IDrive drive, IDashboardDeviceViewFinder dashboardViewFinder) : 
            base(DeviceType.DRIVE)
        {
            // Set before HomepageViewModel, because that setter calls UpdateTabProperties, which
            // reads _drive.
            _drive = drive;

            // Create the device view model
            HomepageViewModel = dashboardViewFinder.FindDashboardView(drive);
        }

        public IDevice Drive
        {
            get { return _drive; }
        }
        
        public override object CurrentSelection
        {
            get { return Drive; }
            set
            {
                // no ops
            }
        }

        protected override void UpdateTabProperties()
        {
            Title = SR.DriveTabTitle;
            SubTitle = _drive.Classifier.DeviceName;
            // An empty or whitespace path gives a null ImageUri, which hides the image; any other
            // value goes to the Uri constructor, which throws on a string it cannot parse as an
            // absolute URI.
            ImageUri = string.IsNullOrWhiteSpace(Drive.Image) ? null : new Uri(Drive.Image);
        }

        public override int SlotNumber
        {
            get { return 0; }
        }

        protected override IEnumerable<ICommand> BuildContextMenuItems()
        {
            // Null means no commands, and because the base class does not cache null, this runs
            // again on each read of ContextMenuItems.
            return null;
        }
    }
}
