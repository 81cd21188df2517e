/*
 * Packs a device display name of up to 16 characters into four list properties of four characters
 * each, and unpacks it again. Each packed value holds one character per byte, with the first
 * character in bits 24 to 31. GetProperty reads the four properties in order and rebuilds the
 * text. SetProperty trims the name, cuts or pads it to 16 characters, and writes the four packed
 * values.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System;

namespace FenveZa.Database.GT8Plugins.Property
{
    /// <summary>
    /// Property extension for DisplayName device property - GetProperty, SetProperty.
    /// </summary>
    [DevicePropertyMetadataAttributes(PropertyNames.DisplayName)]
    internal class DisplayName
        : IDevicePropertyExtension
    {
        /// <summary>
        /// Wraps a packed value in an Enum so it can be assigned to a list property's Value.
        /// </summary>
        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        /// <summary>
        /// Returns the device 'DisplayName' property.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            string result = string.Empty;

            try
            {
                for (int i = 1; i <= 4; i++)
                {
                    // A missing property adds no characters, so later groups shift left in the
                    // result instead of leaving a gap.
                    IProperty property = device.Property(PropertyNames.DisplayName + i);
                    if (property != null)
                    {
                        long value = ((IListProperty)property).Value.Value;

                        // The shift starts at 24 and drops by 8, taking bytes from most to least
                        // significant. For example, 0x41424344 yields A, B, C, D.
                        int c = 24;
                        for (int j = 0; j < 4; j++)
                        {
                            char ch = (char)((value >> c) & 0xFF);
                            // Bytes outside printable ASCII, zero included, become spaces, and the
                            // final Trim removes any at the ends.
                            if (ch >= ' ' && ch <= '~')
                            {
                                result += ch.ToString();
                            }
                            else
                            {
                                result += " ";
                            }

                            c -= 8;
                        }
                    }
                }
                result = result.Trim();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("DisplayName.GetProperty threw an exception: " + e);
                // Any failure, such as a property that is not an IListProperty, yields an empty
                // name.
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Sets the device 'DisplayName' property.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;

            if (arg1 is string)
            {
                string displayName = arg1 as string;
                displayName = displayName.Trim();
                // Example: "  Pump 3 " trims to "Pump 3" and is padded to 16 characters with
                // spaces; a 20-character name keeps its first 16.
                if (displayName.Length > 16)
                {
                    displayName = displayName.Substring(0, 16);
                }
                else
                {
                    displayName = displayName.PadRight(16, ' ');
                }

                // Each group puts its first character in bits 24 to 31; for example, "ABCD"
                // becomes 0x41424344.
                long dn1 = (displayName[0] << 24) + (displayName[1] << 16) + (displayName[2] << 8) + displayName[3];
                long dn2 = (displayName[4] << 24) + (displayName[5] << 16) + (displayName[6] << 8) + displayName[7];
                long dn3 = (displayName[8] << 24) + (displayName[9] << 16) + (displayName[10] << 8) + displayName[11];
                long dn4 = (displayName[12] << 24) + (displayName[13] << 16) + (displayName[14] << 8) + displayName[15];

                IProperty property = device.Property(PropertyNames.DisplayName1);
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(dn1);
                }

                property = device.Property(PropertyNames.DisplayName2);
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(dn2);
                }

                property = device.Property(PropertyNames.DisplayName3);
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(dn3);
                }

                property = device.Property(PropertyNames.DisplayName4);
                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(dn4);
                }

                // True once a string was given, even when some or all of the four properties are
                // absent.
                result = true;
            }

            return result;
        }
    }
}
