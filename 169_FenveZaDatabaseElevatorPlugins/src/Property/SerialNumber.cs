/*
 * Joins the SerialNumber1 and SerialNumber2 list properties into one number and splits a number
 * back the same way. The first part holds the value divided by 1,000,000,000 and the second holds
 * the remainder.
 */
using System;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.DatabaseClient;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ElevatorPlugins.Property
{
    /// <summary>
    /// Plug-In Number 000.038
    /// </summary>
    [DevicePropertyMetadataAttributes("SerialNumber")]
    public class SerialNumber : IDevicePropertyExtension
    {
        /// <summary>
        /// Converts to IEnum.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        public object GetProperty(IDevice device)
        {
            // A missing part counts as 0, so only the present part contributes.
            ulong upper = 0;
            ulong lower = 0;

            // get parameter
            IProperty property = device.Property("SerialNumber1");

            if (property != null)
            {
                upper = (ulong)((IListProperty)property).Value.Value;
            }

            property = device.Property("SerialNumber2");

            if (property != null)
            {
                lower = (ulong)((IListProperty)property).Value.Value;
            }

            // Example: upper 123 and lower 456789012 give 123456789012.
            return (upper * 1000000000) + lower;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool success = false;

            // Only a boxed ulong is accepted; a long or int returns false.
            if (arg1 is ulong)
            {
                ulong value = (ulong)arg1;
                // Example: 123456789012 splits into upper 123 and lower 456789012, the inverse of
                // GetProperty.
                ulong upper = value / 1000000000;
                ulong lower = value % 1000000000;

                // get parameter
                IProperty property = device.Property("SerialNumber1");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum((long)upper);
                }

                property = device.Property("SerialNumber2");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum((long)lower);
                }

                // True even when one or both parts are absent and nothing was written.
                success = true;
            }

            return success;
        }
    }
}
