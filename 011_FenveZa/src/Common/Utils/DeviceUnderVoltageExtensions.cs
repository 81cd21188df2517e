using FenveZa.Devices;

namespace FenveZa.Common.Utils
{
    /// <summary>
    /// Under-voltage check for Helium drives, which refuse a save or download in that state.
    /// </summary>
    public static class DeviceUnderVoltageExtensions
    {
        /// <summary>
        /// The DriveStatus value of a drive in under-voltage.
        /// </summary>
        private const int UnderVoltage = 15;

        /// <summary>
        /// True for a Helium drive whose DriveStatus parameter reads under-voltage; any other device,
        /// or one without the parameter, gives false.
        /// </summary>
        public static bool IsHeliumUnderVoltage(this IDevice device)
        {
            if (device?.Classifier == null || !device.Classifier.IsFamily(Products.HeliumFamily))
            {
                return false;
            }

            var driveStatus = device.Parameter("DriveStatus");
            return driveStatus != null && driveStatus.Value == UnderVoltage;
        }
    }
}
