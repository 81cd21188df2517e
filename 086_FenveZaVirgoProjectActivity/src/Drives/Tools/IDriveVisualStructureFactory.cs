/*
 * Returns the shell's VisualStructure for a drive given as an IDevice.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Tools
{
    public interface IDriveVisualStructureFactory
    {
        #region Methods

        VisualStructure GetDriveVisualStructure(IDevice drive);

        #endregion
    }
}
