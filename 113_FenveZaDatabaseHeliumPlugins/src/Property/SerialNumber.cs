/*
 * Splits a 48-bit serial number across the device properties SerialNumber1 to SerialNumber3,
 * sixteen bits each with part 1 the most significant, and joins them back. The PropertyChanged
 * method reports a change to any part as one SerialNumber change.
 */
using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Property
{
    /// <summary>
    /// Generates the property SerialNumber.
    /// </summary>
    [DevicePropertyMetadataAttributes("SerialNumber")]
    public class SerialNumber : IDevicePropertyExtension
    {
        #region IPropertyExtension Members

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public object GetProperty(IDevice device)
        {
            ulong serialNumber = 0;

            // Shifts run 32, 16 and 0 for parts 1, 2 and 3; parts holding 1, 2 and 3 give
            // 0x000100020003, which is 4295098371.
            int shift = 32;
            int headerSize = 16;

            for (int i = 1; i <= 3; i++)
            {
                ulong paramValue = 0;
                IProperty p = device.Property(string.Format("SerialNumber{0}", i));
                
                // A missing part adds zero, leaving its sixteen bits clear.
                if (p != null)
                {
                    paramValue = (ulong)((p as IListProperty).Value.Value);
                }

                serialNumber += (paramValue << shift);
                shift -= headerSize;
            }

            return serialNumber;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <param name="arg3">The arg3.</param>
        /// <returns></returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool propertyChanged = false;

            if (arg1 is ulong)
            {
                ulong argValue = (ulong)arg1;

                // This is 2^48: a value at or above it needs more than three 16-bit parts, so the
                // method returns false without writing anything.
                ulong maxAllowedSerialNumber = (ulong)65536 << 32;
                if (argValue >= maxAllowedSerialNumber) return propertyChanged;

                // Reverses the read: 4295098371 gives val1 1, val2 2 and val3 3.
                uint val1 = (uint)(argValue >> 32);
                uint val2 = (uint)((argValue >> 16) & 0xffff);
                uint val3 = (uint)(argValue & 0xffff);

                // Write back the reassembled values
                Dictionary<int, uint> values = new Dictionary<int, uint>();
                values.Add(1, val1);
                values.Add(2, val2);
                values.Add(3, val3);

                foreach (KeyValuePair<int, uint> valuePair in values)
                {
                    IProperty p = device.Property(string.Format("SerialNumber{0}", valuePair.Key));
                    if (p != null)
                    {
                        (p as IListProperty).Value = ConvertToIEnum(valuePair.Value);
                    }
                }

                // True once the value was in range, even if the device lacks some or all parts.
                propertyChanged = true;
            }

            return propertyChanged;
        }

        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        #endregion
    }
}
