using FenveZa.Parameters;

namespace FenveZa.Services.Print
{
    /// <summary>
    /// One printed parameter row: the drive's parameter and, for a comparison, the parameter it is compared with.
    /// </summary>
    public class ParameterPrintingItem
    {
        public ParameterPrintingItem(string deviceName, IParameter driveParameter, IParameter compareParameter)
        {
            DeviceName = deviceName;
            DriveParameter = driveParameter;
            CompareParameter = compareParameter;
        }

        public string DeviceName { get; }

        public IParameter DriveParameter { get; }

        public IParameter CompareParameter { get; }
    }
}
