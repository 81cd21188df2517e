/*
 * Reports whether a device is supported and creates a drive visual structure for a device.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Tools
{
    public interface IDriveVisualStructureCreator
    {
        bool IsSupported(IDevice device);

        IDriveVisualStructure CreateDriveVisualStructure(IDevice device);
    }
}
