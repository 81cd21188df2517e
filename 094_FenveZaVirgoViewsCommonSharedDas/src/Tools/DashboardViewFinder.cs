namespace FenveZa.Virgo.Views.Common.SharedDashboard.Tools
{
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Slots;

    /// <summary>
    /// A finder to find the dashboard view.
    /// </summary>
    public abstract class DashboardViewFinder : IDashboardDeviceViewFinder
    {
        /// <summary>
        /// Gets the name of the activity.
        /// </summary>
        protected abstract string ActivityName { get; }

        /// <summary>
        /// Get the fallback view.
        /// </summary>
        protected abstract IDashboardDeviceView GetFallbackView();

        /// <summary>
        /// Gets the dashboard host.
        /// </summary>
        internal IDashboardHost DashboardHost { get; set; }

        /// <summary>
        /// Finds the dashboard view for the drive node.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <returns>A view if one exists for the drive.</returns>
        public IDashboardDeviceView FindDashboardView(IDrive drive)
        {
            // Only drives are served here; option devices go through the slot overload.
            if (drive is null || drive.Classifier.DeviceType != DeviceType.Drive)
                return null;

            var view = ViewCreator.FindRealView(ActivityName, drive);
            if (view != null)
            {
                view.Initialise(drive);
                view.Host = DashboardHost;
            }

            return view;
        }

        /// <summary>
        /// Find a dashboard for a slot node.
        /// </summary>
        /// <param name="parentDrive">The containing drive of the slot.</param>
        /// <param name="slot">The slot to display the dashboard for.</param>
        public IDashboardDeviceView FindDashboardView(IDevice parentDrive, ISlot slot)
        {
            IDashboardDeviceView view;
            var device = slot?.Device;

            // Empty slots and devices that are not options take the subclass path for empty slots;
            // device is then null when passed to Initialise.
            if (device is null || device.Classifier.DeviceType != DeviceType.Option)
            {
                view = FindDashboardViewForEmptySlot(parentDrive, slot);
            }
            else
            {
                // Falls back to the generic view only when no registered dashboard matches the
                // option.
                view = ViewCreator.FindRealView(ActivityName, device) ?? GetFallbackView();
            }

            if (view != null)
            {
                // Initialise runs before Host is set, so initialisation cannot rely on the host.
                view.Initialise(device);
                view.Host = DashboardHost;
            }

            return view;
        }

        /// <summary>
        /// Resolved optionally; when absent FindDashboardView throws, while ReleaseViews does
        /// nothing.
        /// </summary>
        private ViewCreator ViewCreator { get; } = IoC.TryGetInstance<ViewCreator>();

        /// <summary>
        /// Finds the specific view for drive contained in the empty slot.
        /// </summary>
        protected abstract IDashboardDeviceView FindDashboardViewForEmptySlot(IDevice parentDrive, ISlot slot);

        public void ReleaseViews()
        {
            this.ViewCreator?.ReleaseViews();
        }
    }
}
