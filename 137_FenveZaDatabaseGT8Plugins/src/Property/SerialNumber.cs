/*
 * Splits a 64-bit serial number across two list properties and joins it again on read.
 * SerialNumber1 holds the part above nine decimal digits, and SerialNumber2 holds the lowest nine
 * digits.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8Plugins.Property
{
    /// <summary>
    /// Property extension for SerialNumber device property - GetProperty, SetProperty.
    /// </summary>
    [DevicePropertyMetadataAttributes(PropertyNames.SerialNumber)]
    public class SerialNumber
        : IDevicePropertyExtension
    {
        /// <summary>
        /// Wraps the number in an Enum so it can be assigned as a list property value.
        /// </summary>
        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        /// <summary>
        /// Returns the device 'SerialNumber' property.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            // A missing property counts as zero, so with only SerialNumber2 present the read
            // returns just its value.
            ulong sn1 = 0;
            ulong sn2 = 0;

            IProperty property = device.Property(PropertyNames.SerialNumber1);
            if (property != null)
            {
                sn1 = (ulong)((IListProperty)property).Value.Value;
            }

            property = device.Property(PropertyNames.SerialNumber2);
            if (property != null)
            {
                sn2 = (ulong)((IListProperty)property).Value.Value;
            }

            // Example: SerialNumber1 = 123 and SerialNumber2 = 456789012 give 123456789012.
            return (sn1 * 1000000000 + sn2);
        }

        /// <summary>
        /// Sets the device 'SerialNumber' property.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;

            // Only a boxed ulong is accepted; a long or int argument returns false without writing
            // anything.
            if (arg1 is ulong)
            {
                ulong sn = (ulong)arg1;

                // Example: 123456789012 splits into 123 and 456789012.
                ulong sn1 = (sn / 1000000000);
                ulong sn2 = (sn % 1000000000);

                IProperty property = device.Property(PropertyNames.SerialNumber1);
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum((long)sn1);
                }

                property = device.Property(PropertyNames.SerialNumber2);
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum((long)sn2);
                }

                // True whenever a ulong was given, even if neither property exists.
                result = true;
            }

            return result;
        }
    }
}
