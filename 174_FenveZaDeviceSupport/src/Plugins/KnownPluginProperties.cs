/*
 * String constants whose values each match their member names exactly, for example SerialNumber is
 * "SerialNumber".
 */
namespace FenveZa.DeviceSupport.Plugins
{
    internal static class KnownPluginProperties
    {
        public const string DisplayName = "DisplayName";
        public const string FirmwareVersion = "FirmwareVersion";
        public const string Mode = "Mode";
        public const string Model = "Model";
        public const string NumberOfPowerModules = "NumberOfPowerModules";
        public const string SerialNumber = "SerialNumber";
    }
}
