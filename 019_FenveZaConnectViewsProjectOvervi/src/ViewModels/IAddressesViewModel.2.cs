/*
 * Address view model contract: a prefix-availability flag, a closing flag, and a drive update.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    public interface IAddressesViewModel
    {
        bool HasUpdateAddressPrefix { get; }

        bool IsClosing { get; set; }

        void UpdateDrives();
    }
}
