/*
 * Converts MAC addresses between a number and colon-separated pairs of hex digits.
 */
using System;

namespace FenveZa.Utils.AddressFormat {
    public static class MacAddressFormat {
        /// <summary>
        /// Convert MAC address in ulong format to hex format
        /// </summary>
        public static string ULongToMacAddress(this ulong ulongValue) {
            try {
                string hexValue = ulongValue.ToString("X");

                // Pads the hex string to twelve digits, so 0x1A2B3C becomes 00:00:00:1A:2B:3C. A
                // wider value is not truncated.
                hexValue = hexValue.PadLeft(12, '0');

                return String.Join(":", SplitString(hexValue, 2));
            } catch {
                return String.Empty;
            }
        }

        /// <summary>
        /// Convert a mac address to a ulong
        /// </summary>
        public static ulong MacAddressToULong(string mac) {
            try {
                // Colons are removed and the rest is parsed as base 16. Null, non-hex or too-long
                // input ends in the catch and returns 0.
                ulong value = Convert.ToUInt64(mac.Replace(":", ""), 16);
                return value;
            } catch {
                // On any error return 0
                return 0;
            }
        }

        private static string[] SplitString(string str, int chunkSize) {
            int sLength = str.Length;
            // Rounds up, so an odd-length string gets a short last chunk; for example, 13
            // characters give seven chunks, and the last has one character.
            double chunks = Math.Ceiling(sLength / (double)chunkSize);
            string[] outpt = new string[(int)chunks];
            for (int ii = 0; ii < chunks; ii++) {
                int aChunk = Math.Min(chunkSize, sLength - (ii * chunkSize));
                outpt[ii] = str.Substring(ii * chunkSize, aChunk);
            }
            return outpt;
        }
    }
}
