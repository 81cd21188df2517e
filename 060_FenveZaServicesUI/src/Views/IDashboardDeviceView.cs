/*
 * A finder looks up a dashboard view for a drive or for a device slot, and releases the views it
 * holds. Each view gets its host through a write-only property and its device through Initialise.
 */
using FenveZa.Devices;
using FenveZa.Slots;

namespace FenveZa.Services.UI.Views
{
    public interface IDashboardDeviceView
    {
        IDashboardHost Host
        {
            set;
        }

        IDevice Device { get; }

        void Initialise(IDevice device);
    }

    public interface IDashboardDeviceViewFinder
    {
        IDashboardDeviceView FindDashboardView(IDrive drive);
        IDashboardDeviceView FindDashboardView(IDevice drive, ISlot slot);

        void ReleaseViews();
    }
}
