/*
 * Reports, read-only, which drive defaults were loaded previously.
 */
using RENLEZA.Aoi.Enums;

namespace RENLEZA.Aoi.Services.DriveDefaultService
{
    public interface IDriveDefaultService
    {
        DriveDefaults PreviouslyLoadedDefaults { get; }
    }
}
