using System.Diagnostics;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8PumpPlugins.Property
{
    /// <summary>
    /// Display name of up to 16 ASCII characters, packed four per value into DisplayName1 to
    /// DisplayName4. The first character sits in the top byte of DisplayName1.
    /// </summary>
    [DevicePropertyMetadataAttributes("DisplayName")]
    internal class DisplayName : IDevicePropertyExtension
    {
        #region IDevicePropertyExtension Members

        /// <summary>
        /// Private helper function utilizing good practice of expicit class conversion
        /// </summary>
        /// <param name="value">A <see cref="long"/> value to be converted to an IEnum to be passed to PropertyChanged.</param>
        /// <returns>An IEnum for the given long value</returns>
        private static IEnum ConvertToIEnum(long value)
        {
            return new Enum(value);
        }
        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <returns> The display name of the device, up to 16 characters</returns> 
        public object GetProperty(IDevice device)
        {
            // Combine 16 character display name of MSB (DisplayName1) and LSB (DisplayName4).
            // Returns an empty string on error.
            string disp = string.Empty;
            try
            {
                // A missing part is skipped rather than padded, so the characters after it shift
                // left.
                for (int index = 1; index <= 4; index++)
                {
                    IProperty param = device.Property("DisplayName" + index);
                    if (param != null)
                    {
                        // Unpack int32 into 4 ASCII character bytes
                        long packed = ((IListProperty)param).Value.Value;
                        // Bytes are read from the most significant first, to match the packing in
                        // SetProperty.
                        int shift = 24;
                        for (int byteIndex = 0; byteIndex < 4; byteIndex++)
                        {
                            // Mask each byte and decrement shift by 8
                            // Mask as printable by making sure char is between
                            // ASCII 32 = ' ' and ASCII 126 = '~' as per std
                            char character = (char)((packed >> shift) & 0xFF);
                            // Non-printable bytes, including zero, become spaces, which the trim
                            // below then removes at the ends.
                            if (character >= ' ' && character <= '~')
                            {
                                disp += character;
                            }
                            else
                            {
                                disp += " ";
                            }
                            shift -= 8;
                        }
                    }
                }

                // Trim whitespace before returning (because ASCII padded)
                disp = disp.Trim();
            }
            catch (System.Exception ex)
            {
                Trace.TraceError("DisplayName.GetProperty threw an exception: " + ex);
                // Any failure gives an empty name rather than a partial one.
                disp = string.Empty;
            }
            return disp;
        }
        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <param name="arg1">The new value of the property.</param>
        /// <param name="arg2">The old value of the property.</param>
        /// <param name="arg3">Not used for read-only constant parameter</param>
        /// <returns>
        /// If the extension is successful in changing the property then the return is true.
        /// </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool changedDisplayName = false;
            if (arg1 is string)
            {
                // Fill and break into four longs
                string disp = arg1 as string;
                disp = disp.Trim();
                // Text is trimmed, then cut or padded to exactly 16 characters, so the indexing
                // below never runs past the end.
                if (disp.Length > 16)
                {
                    disp = disp.Substring(0, 16);
                }
                else
                {
                    disp = disp.PadRight(16, ' ');
                }
                // For example, "ABCD" packs to 0x41424344. Characters above 0xFF are not masked
                // and spill into higher bits.
                long first = (disp[0] << 24) + (disp[1] << 16) + (disp[2] << 8) + (disp[3]);
                long second = (disp[4] << 24) + (disp[5] << 16) + (disp[6] << 8) + (disp[7]);
                long third = (disp[8] << 24) + (disp[9] << 16) + (disp[10] << 8) + (disp[11]);
                long fourth = (disp[12] << 24) + (disp[13] << 16) + (disp[14] << 8) + (disp[15]);

                // Convert to IEnum for PropertyChanged based on status
                IProperty param = device.Property("DisplayName1");
                if (param != null)
                {
                    ((IListProperty)param).Value = ConvertToIEnum(first);
                }
                param = device.Property("DisplayName2");
                if (param != null)
                {
                    ((IListProperty)param).Value = ConvertToIEnum(second);
                }
                param = device.Property("DisplayName3");
                if (param != null)
                {
                    ((IListProperty)param).Value = ConvertToIEnum(third);
                }
                param = device.Property("DisplayName4");
                if (param != null)
                {
                    ((IListProperty)param).Value = ConvertToIEnum(fourth);
                }
                
                // Reported as changed even if no DisplayName property exists.
                changedDisplayName = true;
            }
            return changedDisplayName;
        }
        #endregion
    }
}
