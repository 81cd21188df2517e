using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Services.Print
{
    /// <summary>
    /// The project details and the drive (with its comms address description) printed at the head of a report.
    /// </summary>
    public class DrivePrintHeaderSettings : PrintHeaderSettings
    {
        public DrivePrintHeaderSettings(IDevice device, string driveAddress, Dictionary<string, string> projectProperties)
            : base(projectProperties)
        {
            Device = device;
            DriveAddress = driveAddress;
        }

        public IDevice Device { get; }

        public string DriveAddress { get; }
    }
}
