/*
 * Declares resetting the drive with or without saving first, and both calls return nothing, so
 * callers get no status back.
 */
namespace RENLEZA.Aoi.Functions.DriveResetService
{
    public interface IDriveResetServiceFunctions
    {
        void ResetDrive();
        void SaveAndResetDrive();
    }
}
