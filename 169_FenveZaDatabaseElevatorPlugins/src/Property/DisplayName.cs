/*
 * Presents four device list properties, DisplayName1 to DisplayName4, as one 16-character name.
 * Each part's integer value holds four characters, one per byte, from the highest of its low 32
 * bits down. GetProperty unpacks and joins the four parts, and SetProperty packs a string back
 * into them.
 */
using System;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Property
{
    /// <summary>
    /// Plug-In Number 000.037
    /// </summary>
    [DevicePropertyMetadataAttributes("DisplayName")]
    class DisplayName : IDevicePropertyExtension
    {
        /// <summary>
        /// Converts to IEnum.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static IEnum ConvertToIEnum(long value)
        {
            // Wraps the packed number as an Enum so it can be assigned to a list property's Value.
            return new FenveZa.Parameters.Values.Enum(value);
        }

        public object GetProperty(IDevice device)
        {
            string value = string.Empty;

            try
            {
                // A missing part is skipped, which shortens the result by four characters rather
                // than failing.
                for (int i = 1; i <= 4; ++i)
                {
                    // get parameter
                    IProperty property = device.Property("DisplayName" + i.ToString());

                    if (property != null)
                    {
                        long displayChars = ((IListProperty)property).Value.Value;

                        // Shifts of 24, 16, 8 and 0 read the characters left to right; example:
                        // 0x41424344 unpacks to "ABCD".
                        int bitsToShift = 24;

                        for (int intCount = 0; intCount < 4; ++intCount)
                        {
                            char ch = (char)((displayChars >> bitsToShift) & 0xFF);

                            // Only printable ASCII from 32 to 126 is kept; control and high bytes
                            // become spaces so the remaining characters keep their positions.
                            if ((ch >= 32) && (ch <= 126))
                                value += ch;
                            else
                                value += " ";

                            bitsToShift -= 8;
                        }
                    }
                }

                // trim spaces from end of display name
                value = value.Trim();
            }
            catch (Exception ex)
            {
                // Any failure, such as a part not being an IListProperty, yields an empty name.
                System.Diagnostics.Trace.TraceError("DisplayName.GetProperty threw an exception: " + ex);
                value = string.Empty;
            }

            return value;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool success = false;

            // A null or non-string arg1 returns false without touching any part.
            if (arg1 is string)
            {
                string displayName = arg1 as string;

                // Trimming and then truncating or padding makes the string exactly 16 characters,
                // so the index reads below are always in range; "Lift 1" becomes "Lift 1" plus ten
                // spaces.
                displayName = displayName.Trim();
                if (16 < displayName.Length)
                    displayName = displayName.Substring(0, 16);
                else
                    displayName = displayName.PadRight(16, ' ');

                // Each group is packed big-endian, with character 1 shifted by 24, character 2 by
                // 16, character 3 by 8 and character 4 unshifted, the reverse of GetProperty's
                // shifts.
                long displayNameChars1To4 =
                    (displayName[0] << 24) + (displayName[1] << 16) + 
                    (displayName[2] << 8) + displayName[3];
                long displayNameChars5To8 =
                    (displayName[4] << 24) + (displayName[5] << 16) +
                    (displayName[6] << 8) + displayName[7];
                long displayNameChars9To12 =
                    (displayName[8] << 24) + (displayName[9] << 16) +
                    (displayName[10] << 8) + displayName[11];
                long displayNameChars13To16 =
                    (displayName[12] << 24) + (displayName[13] << 16) +
                    (displayName[14] << 8) + displayName[15];

                // get parameter
                IProperty property = device.Property("DisplayName1");

                if (property != null)
                {
                    // set display name
                    ((IListProperty)property).Value = ConvertToIEnum(displayNameChars1To4);
                }

                // get parameter
                property = device.Property("DisplayName2");

                if (property != null)
                {
                    // set display name
                    ((IListProperty)property).Value = ConvertToIEnum(displayNameChars5To8);
                }

                // get parameter
                property = device.Property("DisplayName3");

                if (property != null)
                {
                    // set display name
                    ((IListProperty)property).Value = ConvertToIEnum(displayNameChars9To12);
                }

                // get parameter
                property = device.Property("DisplayName4");

                if (property != null)
                {
                    // set display name
                    ((IListProperty)property).Value = ConvertToIEnum(displayNameChars13To16);
                }

                // Returns true once the string is accepted, even if some or all DisplayName parts
                // are absent and were skipped.
                success = true;
            }

            return success;
        }
    }
}
