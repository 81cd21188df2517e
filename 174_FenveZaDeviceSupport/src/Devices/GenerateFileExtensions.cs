using FenveZa.Devices;

namespace FenveZa.DeviceSupport
{
    /// <summary>
    /// IDevice.GenerateFile of the device database wrappers: the keypad string database of a device-support device.
    /// </summary>
    public static class GenerateFileExtensions
    {
        /// <summary>
        /// Writes the file to path; devices that are not device-support devices have none to write.
        /// </summary>
        public static void GenerateFile(this IDevice device, GeneratedFileType fileType, DeviceScope scope, string path)
        {
            if (fileType == GeneratedFileType.StringDatabase && device is Devices.Device supportDevice)
            {
                new Devices.GenerateKeypadFile().Generate(supportDevice, scope, path);
            }
        }
    }
}
