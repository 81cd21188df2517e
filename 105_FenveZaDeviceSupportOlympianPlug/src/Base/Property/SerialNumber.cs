/*
 * Stores a serial number across two list properties. "SerialNumber1" holds the value divided by
 * one million, and "SerialNumber2" holds the remainder. Reading recombines them, so 1234567890 is
 * split into 1234 and 567890 and read back as 1234 × 1000000 + 567890.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Property
{
    /// =============================================================================
    /// Property plugin
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Property.SerialNumber</c>
    /// </summary>
    [DevicePropertyMetadataAttributes("SerialNumber", 1)]
    public class SerialNumber : IDevicePropertyExtension
    {
        /// <summary>
        /// Creates an generalised value from a numeric enum value.
        /// </summary>
        /// <param name="value">Value for the parameter.</param>
        /// <returns><see cref="Enum"/> object with the value.</returns>
        private static IEnum ConvertToIEnum(long value)
        {
            // The label is empty because only the numeric part is used.
            return new Enum(value, "");
        }

        /// <summary>
        /// Property
        /// </summary>
        /// <param name="device"></param>
        public object GetProperty(IDevice device)
        {
            // A missing property adds zero, so if only "SerialNumber2" exists and holds 42, the
            // result is 42.
            ulong w2 = 0;
            ulong w3 = 0;

            var serialNoProp = device.Property("SerialNumber1");
            if (serialNoProp != null)
                w2 = (ulong) ((IListProperty) serialNoProp).Value.Value;
            serialNoProp = device.Property("SerialNumber2");
            if (serialNoProp != null)
                w3 = (ulong) ((IListProperty) serialNoProp).Value.Value;

            // The result is returned as a boxed ulong.
            var serialNo = w2 * 1000000 + w3;

            return serialNo;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var status = false;
            // Only a boxed ulong is accepted; a boxed int or long returns false and writes
            // nothing.
            if (arg1 is ulong)
            {
                var serialNo = (ulong) arg1;

                var w2 = serialNo / 1000000;
                // The remainder always falls between 0 and 999999, so "SerialNumber2" never holds
                // more than six decimal digits.
                var w3 = serialNo % 1000000;

                var prop = device.Property("SerialNumber1");
                if (prop != null)
                {
                    ((IListProperty) prop).Value = ConvertToIEnum((long) w2);
                }

                prop = device.Property("SerialNumber2");
                if (prop != null)
                {
                    ((IListProperty) prop).Value = ConvertToIEnum((long) w3);
                }

                // True is returned even if one or both properties are missing.
                status = true;
            }
            return status;
        }
    }
}
