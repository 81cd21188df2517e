namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a configuration error.
    /// </summary>
    /// <remarks>
    /// Layout defined in {B.G.5.9} of SP151433-M.
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 6)]
    public struct ConfigError
    {
        /// <summary>
        /// Specifies the error code.
        /// </summary>
        public ushort ErrorCode;

        /// <summary>
        /// Specifies the error location, i.e. number of bytes
        /// from the start of the data.
        /// </summary>
        public uint Location;
    }
}
