/*
 * Exposes whether an address update prefix is available, a settable closing flag, and a call that
 * updates the drives.
 */
using FenveZa.Connect.Views.ProjectOverview.Drives;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    /// <summary>
    /// Addresses view model interface
    /// </summary>
    public interface IAddressesViewModel
    {
        bool HasUpdateAddressPrefix { get; }
        bool IsClosing { get; set; }
        void UpdateDrives();
    }
}
