/*
 * Presents the two device properties SerialNumber1 and SerialNumber2 as one unsigned serial
 * number. The first part holds the digits above the low nine, and the second part holds the low
 * nine digits.
 */
namespace FenveZa.Database.LANTERIXPlugins.Property
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;
    using System;

    [DatabaseClient.DevicePropertyMetadataAttributes("SerialNumber")]
    public class SerialNumber : DatabaseClient.IDevicePropertyExtension
    {
        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        public object GetProperty(IDevice device)
        {
            ulong sn1 = 0UL;
            ulong sn2 = 0UL;
            IProperty property = device.Property("SerialNumber1");
            if (property != null)
            {
                sn1 = (ulong)(property as IListProperty).Value.Value;
            }
            property = device.Property("SerialNumber2");
            if (property != null)
            {
                sn2 = (ulong)(property as IListProperty).Value.Value;
            }
            // 0x3b9aca00 is 1,000,000,000. A missing part counts as zero; for example, parts 1234
            // and 567890123 give 1234567890123.
            return ((sn1 * 0x3b9aca00L) + sn2);
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;
            // Requires a boxed ulong; other numeric types return false and change nothing.
            if (arg1 is ulong)
            {
                ulong sn = (ulong)arg1;
                // Splits by 10^9, so 1234567890123 becomes 1234 and 567890123. Setting a number
                // and then reading it back returns the same number when both properties exist.
                ulong sn1 = sn / 0x3b9aca00L;
                ulong sn2 = sn % 0x3b9aca00L;
                IProperty property = device.Property("SerialNumber1");
                if (property != null)
                {
                    (property as IListProperty).Value = ConvertToIEnum((long)sn1);
                }
                property = device.Property("SerialNumber2");
                if (property != null)
                {
                    (property as IListProperty).Value = ConvertToIEnum((long)sn2);
                }
                // True once arg1 is a ulong, even if either part property is absent and was not
                // written.
                result = true;
            }
            return result;
        }
    }
}
