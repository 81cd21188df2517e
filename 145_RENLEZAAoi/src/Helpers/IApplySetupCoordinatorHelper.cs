/*
 * Declares downloading the setup to the drive and opening autotune, both returning nothing.
 */
namespace RENLEZA.Aoi.Helpers
{
    public interface IApplySetupCoordinatorHelper
    {
        void DownloadToDrive();
        void OpenAutotune();
    }
}
