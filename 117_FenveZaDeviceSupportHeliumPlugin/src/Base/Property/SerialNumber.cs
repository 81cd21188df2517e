using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Property
{
    [DevicePropertyMetadataAttributes("SerialNumber", 2)]
    public class SerialNumber : IDevicePropertyExtension
    {
        /// <summary>
        /// Rebuilds a 48-bit value: SerialNumber1 is the top 16 bits, SerialNumber2 the middle and
        /// SerialNumber3 the low. Words 1, 2 and 3 give 0x000100020003.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            // The information is stored across 3 properties with 16 bits of serial number in each.
            ulong value = 0;
            // Shifts of 32, 16 and 0 for words 1, 2 and 3.
            int shiftAmount = 32;

            // Each word holds 16 bits.
            int highWord = 16;

            for (int word = 1; word <= 3; word++)
            {
                ulong tempValue = 0;
                IProperty property = device.Property(string.Format("SerialNumber{0}", word));

                // A missing word counts as zero.
                if (property != null)
                {
                    tempValue = (ulong)(((IListProperty)property).Value.Value);
                }

                // Words are added rather than OR-ed, so each stored value is expected to fit in 16
                // bits.
                value += tempValue << shiftAmount;
                shiftAmount -= highWord;
            }

            return value;
        }

        /// <summary>
        /// Only a boxed ulong is accepted; an int or long argument returns false.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool returnValue = false;

            // This property is largely defunct as read only, but for the sake of completeness they are included here.

            if (arg1 is ulong)
            {
                ulong serialNumber = (ulong)arg1;

                // Double check the value fits in 48 bits.
                ulong maxValue = 0x1000000000000; // 2^48 in hex

                // Confirm we can safely convert our serial number to a 48 bit serial number.
                if (serialNumber >= maxValue)
                {
                    // Values of 2^48 or more are refused before any word is written.
                    return returnValue;
                }

                // No mask is needed: the check above limits this to 16 bits.
                uint sn1 = (uint)(serialNumber >> 32);
                uint sn2 = (uint)((serialNumber >> 16) & 0xFFFF);
                uint sn3 = (uint)(serialNumber & 0xFFFF);

                // Only store 48 bits of th serial number in the three parameters.
                Dictionary<int, uint> myserialnumber = new Dictionary<int, uint>
                {
                    { 1, sn1 },
                    { 2, sn2 },
                    { 3, sn3 }
                };

                // Missing properties are skipped; the method still returns true.
                foreach (KeyValuePair<int, uint> item in myserialnumber)
                {
                    // Get property.
                    IProperty property = device.Property(string.Format("SerialNumber{0}", item.Key));

                    if (property != null)
                    {
                        ((IListProperty)property).Value = ConvertToIEnum(item.Value);
                    }
                }

                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Helper function to convert a value to an IEnum.
        /// </summary>
        /// <param name="value"> Value to convert.</param>
        /// <returns> Return IEnum in Value. </returns>
        private static IEnum ConvertToIEnum(long value)
        {
            // Create an Enumeration.
            return new FenveZa.Parameters.Values.Enum(value, string.Empty);
        }
    }
}
