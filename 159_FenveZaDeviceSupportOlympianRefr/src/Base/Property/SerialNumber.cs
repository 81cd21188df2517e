/*
 * Stores a serial number split across two device list properties. SerialNumber1 holds the part
 * above one million and SerialNumber2 the last six decimal digits. SetProperty splits a ulong by
 * division and remainder, and GetProperty joins the parts again as first × 1,000,000 + second.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Property
{
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Properties;

    [DevicePropertyMetadataAttributes("SerialNumber", 3)]
    public class SerialNumber : IDevicePropertyExtension
    {
        // convert value to IEnum
        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        public object GetProperty(IDevice device)
        {
            // A missing property counts as 0, so with only SerialNumber2 present the result is
            // just the low six digits.
            ulong first = 0;
            ulong second = 0;
            var prop = (IListProperty)device.Property("SerialNumber1");
            if (prop != null)
            {
                first = (ulong)prop.Value.Value;
            }

            prop = (IListProperty)device.Property("SerialNumber2");
            if (prop != null)
            {
                second = (ulong)prop.Value.Value;
            }

            return (first * 1000000) + second;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var returnValue = false;
            // The test needs a boxed ulong exactly; a boxed int or long fails it, and the method
            // returns false without writing.
            if (arg1 is ulong)
            {
                var value = (ulong)arg1;

                // For 12345678901 this gives first 12345 and second 678901.
                ulong first = value / 1000000;
                ulong second = value % 1000000;

                // write value out to both properties
                var prop = (IListProperty)device.Property("SerialNumber1");
                if (prop != null)
                {
                    prop.Value = ConvertToIEnum((long)first);
                }

                prop = (IListProperty)device.Property("SerialNumber2");
                if (prop != null)
                {
                    prop.Value = ConvertToIEnum((long)second);
                }

                returnValue = true;
            }

            return returnValue;
        }
    }
}
