using System;
using System.Diagnostics;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;

    namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Property
{
    /// <summary>
    /// Up to 10 characters spread over DisplayName1 to DisplayName5, two per value, first character
    /// in the high byte.
    /// </summary>
    [DevicePropertyMetadataAttributes("DisplayName", 2)]
    internal class DisplayName : IDevicePropertyExtension
    {
        /// <summary>
        /// This function returns a string up to 10 characters in length built from the properties DisplayName1 to DisplayName5.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns the 5 2-character strings as a single string object. </returns>
        public object GetProperty(IDevice device)
        {
            string name = string.Empty;

            try
            {
                for (int i = 1; i <= 5; i++)
                {
                    // A missing property is skipped, so its two characters are simply absent from
                    // the result.
                    var displayName = device.Property("DisplayName" + i.ToString());

                    if (displayName != null)
                    {
                        // A property that is not an IListProperty throws on this cast; the catch
                        // below then returns an empty name.
                        long value = ((IListProperty)displayName).Value.Value;
                        // Start at the high byte so the first character of each pair comes out
                        // first: 0x4142 yields "A" then "B".
                        int val = 8;

                        for (int j = 0; j < 2; j++)
                        {
                            char ch = (char)((value >> val) & 0xFF);

                            // Only printable ASCII 32 to 126 is kept; other bytes, including zero,
                            // are dropped, so the result can be shorter than 10.
                            if (ch >= (char)32 && ch <= (char)126)
                            {
                                name += ch.ToString();
                            }

                            val -= 8;
                        }
                    }
                }

                // Removes the space padding that SetProperty adds.
                name = name.Trim();
            }
            catch (Exception e)
            {
                Trace.TraceError("DisplayName.GetProperty threw an exception: " + e?.ToString());
                // Any failure returns an empty name rather than a partial one.
                name = string.Empty;
            }

            return name;
        }

        /// <summary>
        /// Stores a display name of up to 10 characters across the properties DisplayName1 to DisplayName5.
        /// </summary>
        /// <param name="device"> The current device instance. </param>
        /// <param name="arg1"> The new display name. </param>
        /// <param name="arg2"> Not used in this method. </param>
        /// <param name="arg3"> Not used in this method. </param>
        /// <returns> Returns TRUE if arg1 is a string, FALSE otherwise. </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool returnValue = false;

            // A non-string arg1, including null, returns false and writes nothing.
            if (arg1 is string)
            {
                string displayName = arg1 as string;
                // Trimmed before the length check, so surrounding spaces do not count toward the
                // 10 characters.
                displayName = displayName.Trim();

                if (displayName.Length > 10)
                {
                    displayName = displayName.Substring(0, 10);
                }
                else
                {
                    // Either branch leaves exactly 10 characters, so indexes 0 to 9 below are
                    // always in range.
                    displayName = displayName.PadRight(10);
                }

                // "AB" gives (65 << 8) + 66 = 16706. Characters are shifted as 16-bit values, and
                // GetProperty reads back only two bytes per value, so only characters below 256
                // come back unchanged.
                long localValue = (displayName[0] << 8) + displayName[1];
                long destValue = (displayName[2] << 8) + displayName[3];
                long sourceValue = (displayName[4] << 8) + displayName[5];
                long dataValue = (displayName[6] << 8) + displayName[7];
                long linkValue = (displayName[8] << 8) + displayName[9];

                // Missing properties are skipped; the others are still written and the method
                // still returns true.
                IProperty property = device.Property("DisplayName1");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(localValue);
                }

                property = device.Property("DisplayName2");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(destValue);
                }

                property = device.Property("DisplayName3");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(sourceValue);
                }

                property = device.Property("DisplayName4");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(dataValue);
                }

                property = device.Property("DisplayName5");

                if (property != null)
                {
                    ((IListProperty)property).Value = ConvertToIEnum(linkValue);
                }

                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Helper function to convert a value to an IEnum.
        /// </summary>
        /// <param name="value"> Value to convert. </param>
        /// <returns> Returns an IEnum. </returns>
        private static IEnum ConvertToIEnum(long value)
        {
            // Create an Enumeration.
            return new FenveZa.Parameters.Values.Enum(value, string.Empty);
        }
    }
}
