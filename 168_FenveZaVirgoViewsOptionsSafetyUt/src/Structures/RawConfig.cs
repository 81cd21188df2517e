using System.Runtime.InteropServices;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    /// <summary>
    /// Represents the raw configuration as read from the safety
    /// module.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 17408)]
    public struct RawConfig
    {
        /// <summary>
        /// Specifies the raw bytes as read from the device.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17408)]
        public byte[] RawBytes;
    }
}
