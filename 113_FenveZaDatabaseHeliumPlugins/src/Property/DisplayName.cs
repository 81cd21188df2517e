/*
 * Packs a display name of up to ten characters into the device properties DisplayName1 to
 * DisplayName5, two characters per value with the first in the high byte, and unpacks it again.
 * The PropertyChanged method reports a change to any part as one DisplayName change.
 */
using System;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.DatabaseClient;
using System.Diagnostics;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Property
{
    /// <summary>
    /// Generates the property DisplayName.
    /// </summary>
    [DevicePropertyMetadataAttributes("DisplayName")]
    internal class DisplayName : IDevicePropertyExtension
    {
        #region IPropertyExtension Members

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public object GetProperty(IDevice device)
        {
            string s = string.Empty;

            try
            {
                // Parts are read in order, so the text is rebuilt left to right; a missing part is
                // skipped, not filled with spaces.
                for (int i = 1; i <= 5; i++)
                {
                    IProperty p = device.Property("DisplayName" + i);
                    if (p != null)
                    {
                        // Get the long value
                        long lValue = (p as IListProperty).Value.Value;

                        // Shift to convert to ASCII 16 bit
                        int n = 8;
                        for (int j = 0; j < 2; ++j)
                        {
                            // n is 8 then 0: the high byte gives the first character and the low
                            // byte the second, so 0x5075 yields 'P' then 'u'.
                            char c = (char)((lValue >> n) & 0xFF);

                            // Only printable ASCII is kept, so zero bytes and control codes are
                            // dropped.
                            if (c >= ' ' && c <= '~')
                            {
                                s += c;
                            }
                            n -= 8;
                        }
                    }
                }
                // Removes the padding spaces SetProperty writes, so a short name reads back as
                // written.
                s = s.Trim();
            }
            catch (Exception e)
            {
                // A part that is not an IListProperty throws here, and the whole name then reads
                // as empty, not partial.
                Trace.TraceError("DisplayName.GetProperty threw an exception: " + e);
                s = string.Empty;
            }

            return s;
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

            if (arg1 is string)
            {
                string s = arg1 as string;
                s = s.Trim();

                // After this the string is exactly ten characters, so s[0] to s[9] below stay in
                // range; an empty string becomes ten spaces.
                if (s.Length > 10)
                {
                    s = s.Substring(0, 10);
                }
                else
                {
                    s = s.PadRight(10, ' ');
                }

                // Shift to convert to ASCII 16 bit
                long l1 = (s[0] << 8) + s[1];
                long l2 = (s[2] << 8) + s[3];
                long l3 = (s[4] << 8) + s[5];
                long l4 = (s[6] << 8) + s[7];
                long l5 = (s[8] << 8) + s[9];

                #region - Display Names -

                // Each part is written only if the device has it, yet the method still returns
                // true whenever arg1 was a string.
                IProperty p = device.Property("DisplayName1");
                if (p != null)
                {
                    (p as IListProperty).Value = ConvertToIEnum(l1);
                }
                p = device.Property("DisplayName2");
                if (p != null)
                {
                    (p as IListProperty).Value = ConvertToIEnum(l2);
                }
                p = device.Property("DisplayName3");
                if (p != null)
                {
                    (p as IListProperty).Value = ConvertToIEnum(l3);
                }
                p = device.Property("DisplayName4");
                if (p != null)
                {
                    (p as IListProperty).Value = ConvertToIEnum(l4);
                }
                p = device.Property("DisplayName5");
                if (p != null)
                {
                    (p as IListProperty).Value = ConvertToIEnum(l5);
                }
                #endregion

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
