/*
 * Builds a comms node identification from a device configuration, marked as not yet identified. It
 * copies the device type, family and product, then packs the decimal version number into two
 * database version fields.
 */
using FenveZa.Devices;
using FenveZa.Identification;

namespace FenveZa.Parameters.ExtensionMethods
{
    public static class IDeviceConfigurationExtensionMethods
    {
        public static CommsNodeIdentification ConvertToCommsNodeIdentification(this IDeviceConfiguration id)
        {
            CommsNodeIdentification deviceId = new CommsNodeIdentification
            {
                DeviceType = id.Classifier.DeviceType,
                ProductType = id.Classifier.Family.Value,
                DriveDerivative = id.Classifier.Product.Value,
                IdentificationState = IdentificationStatus.NotIdentified
            };

            // The version splits at four decimal digits into core and customisation. Each part is
            // packed with value/100 in the high byte and value%100 in the low byte: 1020304 gives
            // core 102 → 0x0102 and customisation 304 → 0x0304.
            int dbCore = id.Version.Value / 10000;
            int dbCustomisation = id.Version.Value % 10000;

            deviceId.DatabaseVersion = new CommsNodeIdentification.DatabaseVersionInfo
            {
                CoreVersion = (ushort)(((dbCore / 100) << 8) + (dbCore % 100)),
                CustomisationVersion = (ushort)(((dbCustomisation / 100) << 8) + (dbCustomisation % 100)),
            };

            return deviceId;
        }
    }
}
