/*
 * Presents a 16-character display name that the device stores in four list properties,
 * DisplayName1 to DisplayName4. Each property holds four 8-bit characters packed into one integer,
 * with the first character in the highest byte. GetProperty unpacks the four values and joins them
 * into a trimmed string. SetProperty trims the text, truncates or pads it to exactly 16
 * characters, and packs it back. A name written by SetProperty reads back through GetProperty
 * without its trailing spaces.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Property
{
    using System.Diagnostics;

    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Properties;

    [DevicePropertyMetadataAttributes("DisplayName", 3)]
    class DisplayName : IDevicePropertyExtension
    {
        // convert value to IEnum
        private static IEnum ConvertToIEnum(long value)
        {
            return new FenveZa.Parameters.Values.Enum(value);
        }

        /// <summary>
        /// A missing property is skipped, so its four characters are left out rather than turned
        /// into spaces. Any exception gives an empty string.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            string getStringName = string.Empty;
            try
            {
                for (var i = 1; i <= 4; i++)
                {
                    var textStringName = (IListProperty)device.Property("DisplayName" + i);
                    if (textStringName != null)
                    {
                        var value = textStringName.Value.Value;

                        // Four '-' characters mean the text is not initialised
                        if (value == 0x2D2D2D2DL)
                        {
                            // Zeroing makes all four bytes non-printable, so they become spaces
                            // and disappear in the final trim.
                            value = 0;
                        }

                        var shift = 24; // Chars are 8 bits each and there are 4 Characters per longint
                        for (var j = 0; j < 4; j++)
                        {
                            // The shifts 24, 16, 8 and 0 take the bytes from high to low; for
                            // example, 0x50756D70 yields 'P', 'u', 'm', 'p'.
                            char c = (char)((value >> shift) & 0xFF);
                            // Only printable ASCII, from space through tilde, is kept as it is.
                            if (c >= ' ' && c <= '~')
                            {
                                getStringName += c;
                            }
                            else
                            {
                                // Any other character is not valid
                                getStringName += " ";
                            }

                            shift -= 8;
                        }
                    }
                }

                // Trim removes only leading and trailing spaces, so spaces between words, or
                // spaces from unreadable bytes in the middle, stay.
                getStringName = getStringName.Trim();
            }
            catch (System.Exception ex)
            {
                Trace.TraceError("DisplayName.GetProperty threw an exception: " + ex);
                getStringName = string.Empty;
            }

            return getStringName;
        }

        /// <summary>
        /// Returns true whenever arg1 is a string, even if none of the four properties exists. Any
        /// other argument type leaves the device unchanged and returns false.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool returnValue = false;
            if (arg1 is string)
            {
                var bytes = arg1 as string;
                bytes = bytes.Trim();
                // Exactly 16 characters are needed because the packing below indexes bytes[0] to
                // bytes[15]; for example, "AB" becomes "AB" followed by 14 spaces.
                if (bytes.Length > 16)
                {
                    bytes = bytes.Substring(0, 16);
                }
                else
                {
                    // Pad with spaces
                    bytes = bytes.PadRight(16, ' ');
                }

                // Each group of four characters is packed high byte first, so "AB" followed by two
                // spaces gives 0x41422020.
                long labelValueOne = (bytes[0] << 24) + (bytes[1] << 16) + (bytes[2] << 8) + bytes[3];
                long labelValueTwo = (bytes[4] << 24) + (bytes[5] << 16) + (bytes[6] << 8) + bytes[7];
                long labelValueThree = (bytes[8] << 24) + (bytes[9] << 16) + (bytes[10] << 8) + bytes[11];
                long labelValueFour = (bytes[12] << 24) + (bytes[13] << 16) + (bytes[14] << 8) + bytes[15];

                // Write it out over 4 longints
                var propDisplayName = (IListProperty)device.Property("DisplayName1");
                if (propDisplayName != null)
                {
                    propDisplayName.Value = ConvertToIEnum(labelValueOne);
                }

                propDisplayName = (IListProperty)device.Property("DisplayName2");
                if (propDisplayName != null)
                {
                    propDisplayName.Value = ConvertToIEnum(labelValueTwo);
                }

                propDisplayName = (IListProperty)device.Property("DisplayName3");
                if (propDisplayName != null)
                {
                    propDisplayName.Value = ConvertToIEnum(labelValueThree);
                }

                propDisplayName = (IListProperty)device.Property("DisplayName4");
                if (propDisplayName != null)
                {
                    propDisplayName.Value = ConvertToIEnum(labelValueFour);
                }

                returnValue = true;
            }

            return returnValue;
        }
    }
}
