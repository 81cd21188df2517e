namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Overlay for the HwConfig block read from the device after
    /// an MCC download operation has been performed.
    /// </summary>
    /// <remarks>
    /// Layout defined in {B.G.5.9} of SP151433-M.
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 24)]
    public struct BchBlock
    {
        /// <summary>
        /// Represents the layered items including LID_Field.
        /// </summary>
        public LidBlock LidField;

        /// <summary>
        /// Represents the layered items including CRC_Field.
        /// </summary>
        public CrcHeader CrcField;
    }
}
