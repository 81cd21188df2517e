/*
 * Converts the device display name between a string and four list properties "DisplayName1" to
 * "DisplayName4". Each property holds four characters packed into one integer, with the most
 * significant byte first. Reading unpacks the properties in order, turns non-printable bytes into
 * spaces, trims the result, and gives an empty string on any exception. Writing trims the text,
 * cuts or pads it to sixteen characters and packs four characters into each property. Both
 * directions skip a property that does not exist.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System;
using System.Diagnostics;
using Enum = FenveZa.Parameters.Values.Enum;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Property
{
    /// =============================================================================
    /// Property plugin
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Property.DisplayName</c>
    /// </summary>
    [DevicePropertyMetadataAttributes("DisplayName", 1)]
    internal class DisplayName : IDevicePropertyExtension
    {
        /// <summary>
        /// Creates an generalised value from a numeric enum value.
        /// </summary>
        /// <param name="value">Value for the parameter.</param>
        /// <returns><see cref="Enum"/> object with the value.</returns>
        private static IEnum ConvertToIEnum(long value)
        {
            // The label is left empty because only the numeric value carries the characters.
            return new Enum(value, "");
        }

        /// <summary>
        /// Property
        /// </summary>
        public object GetProperty(IDevice device)
        {
            var displayName = string.Empty;

            try
            {
                // The properties are read in order from 1 to 4, so "DisplayName1" supplies the
                // first four characters.
                for (var i = 1; i <= 4; i++)
                {
                    var displayNameProperty = device.Property($"DisplayName{i}");
                    if (displayNameProperty != null)
                    {
                        // The cast throws if the property is not an IListProperty, and the catch
                        // below then returns an empty name.
                        var value = ((IListProperty) displayNameProperty).Value.Value;
                        // This value is zeroed so its four bytes, each below 0x20, become four
                        // spaces that Trim later removes.
                        if (value == 0x2D2D2D2D) // "----"
                            value = 0;

                        var shift = 24;
                        for (var j = 0; j < 4; j++)
                        {
                            // With shift at 24, 16, 8 and 0, the value 0x41422020 yields 'A', 'B',
                            // ' ', ' '.
                            var character = (char) ((value >> shift) & 0xFF);
                            // Only printable ASCII from 0x20 to 0x7E is kept; any other byte
                            // becomes a space, so the name always gains four characters per
                            // register.
                            if (character >= 0x20 && character <= 0x7E)
                                displayName += character;
                            else
                                displayName += " ";
                            shift -= 8;
                        }
                    }
                }

                // This removes both the padding added by SetProperty and any spaces put in place
                // of non-printable bytes.
                displayName = displayName.Trim();
            }
            catch (Exception e)
            {
                Trace.TraceError("DisplayName.GetProperty threw an exception: " + e);
                // A partly built name is discarded, so callers get either the full name or an
                // empty string.
                displayName = string.Empty;
            }
            

            return displayName;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var status = false;

            // For a non-string or null arg1, nothing is written and false is returned.
            if (arg1 is string)
            {
                var displayName = arg1 as string;
                displayName = displayName.Trim();
                // A trimmed name of exactly sixteen characters goes to PadRight, which leaves it
                // unchanged.
                if (displayName.Length > 16)
                {
                    displayName = displayName.Substring(0, 16);
                }
                else
                {
                    // Pad to 16 characters; the registers use 4 characters per register
                    displayName = displayName.PadRight(16, ' ');
                }

                // Each character code is shifted into one byte of the register, first character
                // highest; "AB" padded gives p1 = 0x41422020 and p2 to p4 = 0x20202020.
                var p1 = ((displayName[0] << 24) + (displayName[1] << 16) + (displayName[2] << 8) + displayName[3]);
                var p2 = ((displayName[4] << 24) + (displayName[5] << 16) + (displayName[6] << 8) + displayName[7]);
                var p3 = ((displayName[8] << 24) + (displayName[9] << 16) + (displayName[10] << 8) + displayName[11]);
                var p4 = ((displayName[12] << 24) + (displayName[13] << 16) + (displayName[14] << 8) + displayName[15]);

                var prop = device.Property("DisplayName1");
                if (prop != null)
                {
                    ((IListProperty)prop).Value = ConvertToIEnum(p1);
                }

                prop = device.Property("DisplayName2");
                if (prop != null)
                {
                    ((IListProperty)prop).Value = ConvertToIEnum(p2);
                }

                prop = device.Property("DisplayName3");
                if (prop != null)
                {
                    ((IListProperty)prop).Value = ConvertToIEnum(p3);
                }

                prop = device.Property("DisplayName4");
                if (prop != null)
                {
                    ((IListProperty)prop).Value = ConvertToIEnum(p4);
                }

                // True is returned whenever the argument is a string, even if none of the four
                // properties exists.
                status = true;
            }
            return status;
        }
    }
}
