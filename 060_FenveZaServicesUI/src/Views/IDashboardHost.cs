/*
 * Lets a dashboard view ask its host for the main device.
 */
using FenveZa.Devices;

namespace FenveZa.Services.UI.Views
{
    public interface IDashboardHost
    {
        IDevice PrimaryDevice { get; }
    }
}
