/*
 * Builds print header settings, the drive kind from a device and the file kind from an extended
 * parameter file.
 */
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Print;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    public interface IPrintHeaderFactory
    {
        #region Methods

        DrivePrintHeaderSettings CreateDrivePrintHeader(IDevice device);

        FilePrintHeaderSettings CreateFilePrintHeader(IExtendedParameterFile parameterFile);

        #endregion
    }
}
