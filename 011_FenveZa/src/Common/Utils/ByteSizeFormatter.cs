/*
 * Turns a byte count into a short readable size string by calling the Windows Shell function
 * StrFormatByteSize into a 20-character buffer.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace FenveZa.Common.Utils
{
    public static class ByteSizeFormatter
    {
        [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = false)]
        private static extern long StrFormatByteSize(long fileSize, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder buffer, int bufferSize);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa364982.aspx
        /// </summary>
        /// <param name="bytes">Number of bytes</param>
        public static string Format(long bytes)
        {
            StringBuilder sb = new StringBuilder(20);
            // The native call fills the StringBuilder; the text is read from the buffer and the
            // return value is not used.
            StrFormatByteSize(bytes, sb, sb.Capacity);
            return sb.ToString();
        }
    }
}
