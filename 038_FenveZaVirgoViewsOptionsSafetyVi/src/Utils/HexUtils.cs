using System;
using System.Globalization;
using System.Text;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Utils
{
    /// <summary>
    /// Hex string utilities
    /// </summary>
    public static class HexUtils
    {
        /// <summary>
        /// Generates the hex string from an arbitrary value, grouping the hex digits
        /// with a separator
        /// </summary>
        /// <param name="value">The unsigned integer to be converted to hex</param>
        /// <param name="bits">The number of bits to consider, a multiple of 8 (default 64)</param>
        /// <param name="groupLength">The number of hex digits between separators, must be even; zero means no grouping (default: 4)</param>
        /// <param name="groupSeparator">The character used to separate hex groups (default '_')</param>
        /// <returns>A string representing the input</returns>
        public static string ToHex(this ulong value, int bits = 64, int groupLength = 4, char groupSeparator = '_')
        {
            if (((groupLength % 2) != 0) || (bits == 0) || (bits > 64) || ((bits % 8) != 0))
            {
                throw new ArgumentOutOfRangeException(nameof(groupLength));
            }

            if ((bits <= 0) || (bits > 64) || ((bits % 8) != 0))
            {
                throw new ArgumentOutOfRangeException(nameof(bits));
            }

            // Zero groupLength is special, just think of a simple
            if (groupLength == 0)
            {
                // Bits above the requested width are masked off. 64 is handled separately because
                // a C# ulong shift by 64 shifts by 0, which would make the mask zero.
                var justValue = bits == 64 ? value : value & ((1ul << bits) - 1);
                // Pads to the full width; for example, bits 16 and value 0xAB give "00AB".
                return justValue.ToString($"X{bits / 4}");
            }

            // For the default groupLength 4: gBits is 16 and gMask is 0xFFFF.
            var gBits = groupLength * 4;
            var gMask = (1ul << gBits) - 1;

            // Throw away the most sig bits
            var i = bits - gBits;

            // Get how many groups we need minus the partial always there
            var groups = (bits / gBits);

            // We'll fill this StringBuilder and return it with madness
            var unpaddedString = new StringBuilder();

            // If there was a partial bit group, the top bits make one group smaller,
            // lets add it first
            var partialBits = bits % gBits;
            // For example, bits 24, groupLength 4 and value 0x123456 give partialBits 8, so "12_"
            // is written first and one full group "3456" follows.
            if (partialBits > 0)
            {
                unpaddedString
                   .AppendFormat(
                      $"{{0:X{partialBits / 4}}}",
                      (value >> (bits - partialBits)) & ((1ul << partialBits) - 1)).Append(groupSeparator);

                i -= partialBits;
            }

            var fmt = $"{{0:X{groupLength}}}";
            // groups is post-decremented, so inside the body groups > 0 means another group
            // follows; no trailing separator is written. With the defaults, 0x0123456789ABCDEF
            // gives "0123_4567_89AB_CDEF".
            for (; groups-- > 0; i -= gBits)
            {
                unpaddedString.AppendFormat(fmt, ((value >> i) & gMask));
                if (groups > 0)
                {
                    unpaddedString.Append(groupSeparator);
                }
            }

            return unpaddedString.ToString();
        }

        /// <summary>
        /// Unpacks a string made by ToHex
        /// FromHex("11_22_33_44", groupSize: 1) -> 0x1234
        /// FromHex("11_22_33_44", groupSize: 2) -> 0x11223344
        /// </summary>
        /// <param name="s">The input ToHex string</param>
        /// <param name="groupSize">The number of hex digits between separators; zero means no grouping (default: 4)</param>
        /// <param name="separator">The character used to separate hex groups (default '_')</param>
        /// <returns>The converted value</returns>
        public static ulong FromHex(string s, int groupSize = 4, char separator = '_')
        {
            ulong result = 0;
            // A null s throws here.
            var segments = s.Split(separator);

            // A string with no separator is parsed whole, whatever groupSize is. The HexNumber
            // style does not accept a 0x prefix.
            if ((groupSize == 0) || (segments.Length <= 1))
            {
                return ulong.Parse(s, NumberStyles.HexNumber);
            }

            var gBits = groupSize * 4;
            var gMask = (1ul << gBits) - 1;
            var i = 0;
            // The rightmost segment is the least significant; for example, "1234_5678" with
            // groupSize 4 gives 0x12345678.
            for (var j = segments.Length; j-- > 0;)
            {
                // Masking drops digits beyond groupSize in a segment, so groups never overlap. An
                // empty segment, as in "12__34", makes Parse throw FormatException.
                result += (ulong.Parse(segments[j], NumberStyles.HexNumber) & gMask) << i;
                i += gBits;
            }

            return result;
        }
    }
}
