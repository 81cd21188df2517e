namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Overlay for the extended checksum block read from the device after
    /// an extended checksum request has been sent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 80)]
    public struct ExtendedConfig
    {
        /// <summary>
        /// Specifies the Block ID of the configuration.
        /// </summary>
        public uint BlockId;

        /// <summary>
        /// Specifies the raw configuration.
        /// </summary>
        public RawConfig RawConfig;

        /// <summary>
        /// Some padding, used for alignment of the next field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Padding1;

        /// <summary>
        /// Specifies a signature bit mask where bit zero represents the configuration signature,
        /// bit one represents the login 1 signature and bit seven represents the
        /// module 1 signature. All unused bits will be 0, except Safety Module 2
        /// will be 1.
        /// </summary>
        public ulong Signature;

        /// <summary>
        /// Specifies a validity flag where bit values are as per the signatures
        /// above. Will differ for different modules.
        /// </summary>
        public byte ValidityFlag;

        /// <summary>
        /// Some padding, used for alignment of the next field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Padding2;

        /// <summary>
        /// Specifies the block ID of the LID.
        /// </summary>
        public uint LidBlockId;

        /// <summary>
        /// Specifies the security ID of the Login.
        /// </summary>
        public SecurityId LoginId;

        /// <summary>
        /// Specifies the security ID of the module.
        /// </summary>
        public SecurityId ModuleId;
    }
}
