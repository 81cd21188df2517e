namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents the block CRC block which proceeds user data within a
    /// Structural Data Block.
    /// </summary>
    /// <remarks>
    /// Layout defined in {B.G.5.9} of SP151433-M.
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CrcHeader
    {
        /// <summary>
        /// Specifies the block ID of the configuration.
        /// </summary>
        public uint BlockId;

        /// <summary>
        /// Padding to make the struct 16-byte aligned.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Padding;

        /// <summary>
        /// Specifies the CRC of the configuration.
        /// </summary>
        public ulong Crc;

        /// <summary>
        /// Specifies the timestamp of the configuration when it was originally saved.
        /// </summary>
        public ulong Timestamp;
    }
}
