using System;
using FenveZa.Devices;

namespace FenveZa.DatabaseClient
{
    public partial class Device
    {
        /// <summary>
        /// IDevice.GenerateFile: the database service holds no keypad string data for its devices (the device-support
        /// devices generate it), so no file can be generated here.
        /// </summary>
        public void GenerateFile(GeneratedFileType fileType, DeviceScope scope, string path)
        {
            throw new NotSupportedException("The database device " + DisplayName + " cannot generate a " + fileType + " file.");
        }
    }
}
