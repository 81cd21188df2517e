/*
 * Looks up a device's settings provider: a CTItem yields its ISettingsProvider child, while any
 * other device, including null, yields null.
 */
using FenveZa.Devices;
using FenveZa.Core.Data;
using FenveZa.Setup.Settings;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Settings
{
    internal class SettingsManager : ISettingsManager
    {
        /// <inheritdoc />
        public ISettingsProvider GetDeviceSettings(IDevice device)
        {
            if (device is CTItem item)
            {
                return item.GetChild<ISettingsProvider>();
            }

            return null;
        }
    }
}
