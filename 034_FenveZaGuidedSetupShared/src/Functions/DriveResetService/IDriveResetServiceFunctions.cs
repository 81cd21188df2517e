/*
 * Contract offering a plain drive reset and a save followed by a reset.
 */
namespace FenveZa.GuidedSetup.Shared.Functions.DriveResetService
{
    public interface IDriveResetServiceFunctions
    {
        void ResetDrive();

        void SaveAndResetDrive();
    }
}
