/*
 * Holds the Info text of a User Data section, optionally decoded from a hex string.
 */
using System;

namespace FenveZa.Scope
{
    public class CTScopeUserData
    {
        public string Info {get; set;}

        // Create the default (empty) user data object
        public CTScopeUserData()
        {
            Info = string.Empty;
        }

        public CTScopeUserData(string info)
        {
            Info = info;
        }

        public CTScopeUserData(string info, int length)
        {
            PopulateInfoFromHexString(info, length);
        }

        /// <summary>
        /// Each two hex digits become one character, then the text is cut to length. Four digits
        /// with length 1 keep only the first character, and an odd digit count makes the last
        /// Substring throw.
        /// </summary>
        public void PopulateInfoFromHexString(string value, int length)
        {
            Info = string.Empty;

            for (int i = 0; i < value.Length; i += 2)
            {
                var hitValue = Int32.Parse(value.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
                Info = Info + Convert.ToChar(hitValue).ToString();
            }

            if (Info.Length > length)
            {
                Info = Info.Substring(0, length);
            }
        }
    }
}
