/*
 * Exposes which drive defaults were loaded previously.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.Shared.Services.DriveDefaultService
{
    public interface IDriveDefaultService
    {
        DriveDefaults PreviouslyLoadedDefaults { get; }
    }
}
