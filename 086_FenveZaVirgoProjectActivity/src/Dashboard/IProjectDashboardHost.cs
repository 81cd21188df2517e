/*
 * Extends the dashboard host so that a dashboard tab can be selected either by device or by slot.
 */
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;

namespace FenveZa.Virgo.ProjectActivity.Dashboard
{
    public interface IProjectDashboardHost : IDashboardHost
    {
        void SelectDashboardTab(IDevice drive);

        void SelectDashboardTab(ISlot slot);
    }
}
