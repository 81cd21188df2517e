/*
 * Escapes characters that are invalid in file names, plus '%' itself, as '%' followed by two
 * lowercase hex digits. Decode turns such sequences back into characters. Encode trims its input
 * first, so leading and trailing whitespace is lost on a round trip.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FenveZa.Common.Utils.IO
{
    public static class PercentageEncoder
    {
        public static string Encode(string s)
        {
            s = s.Trim();
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // When neither an invalid file-name character nor '%' is present, the trimmed string is returned
            // unchanged.
            if (s.IndexOfAny(invalidChars) == -1 && s.IndexOf('%') == -1)
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (invalidChars.Contains(s[i]) || s[i] == '%')
                {
                    sb.Append('%');
                    // For example, '/' (code 47) becomes "%2f" and '%' becomes "%25", which keeps
                    // a literal percent sign distinguishable from an escape.
                    sb.Append(Convert.ToByte(s[i]).ToString("x2"));
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public static string Decode(string s)
        {
            if (s.IndexOf('%') == -1)
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                uint charCode;
                // An escape needs two characters after '%' that parse as hex. The bound i <
                // s.Length - 2 ensures both exist; otherwise the '%' is copied literally, as in a
                // trailing "%2".
                if ((s[i] == '%') && (i < s.Length - 2) && uint.TryParse(s.Substring(i + 1, 2), NumberStyles.HexNumber, null, out charCode))
                {
                    sb.Append(Convert.ToChar(charCode));
                    i += 2;
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
