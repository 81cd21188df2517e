using System;
using System.Runtime.InteropServices;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    /// <summary>
    /// Sequential layout passed to the native library; the field order must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CidBlock
    {
        public uint BlockId;
        public uint CommandCode;
        public ulong Timestamp;
        /// <summary>
        /// ByValArray needs an array of exactly 16 bytes when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] CommandData;
    }

    public struct ConfigError
    {
        public ushort ErrorCode;
        public uint Location; // the location in the config where the error occurred.
    }

    public struct CrcHeader
    {
        public uint BlockId;
        /// <summary>
        /// Padding sets the 8-byte fields on an 8-byte offset; it has to hold exactly 4 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Padding;
        public ulong Crc; // This is the CRC of the LID Block and without the CRC header the 8 bytes at the end of this header.
        public ulong Timestamp;
    }

    /// <summary>
    /// Pack 8 fits the native layout; field order and the fixed array sizes set the marshalled
    /// size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DLLDatabase
    {
        public uint Length; // The length of the database (bytes)    Default: 0-0xFFFFFFFF
        /// <summary>
        /// Always 38 menus are marshalled, whatever Length says.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)] // Fix sized array
        public DLLMenu[] Menus; // Fix sized array (Range 0-38)   Default: NA
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DLLFlags
    {
        public uint Value;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DLLMenu
    {
        public uint Length; // Length of Menu (bytes)   Default: NA
        /// <summary>
        /// Always 257 parameters are marshalled per menu.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 257)] // Fix sized array
        public DLLParameter[] Parameters; // Fix sized array (Range 0-257)     Default: NA
        public byte Number; // Menu Number   Default: NA
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DLLMinMax
    {
        public Int64 Min; // Minimum Value of Parameter   Default: NA
        public Int64 Max; // Maximum Value of Parameter   Default: NA
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DLLParameter
    {
        public Int64 Data; // Parameter Value  Default: NA
        public DLLMinMax MinMax;
        public uint Number; // Parameter Number     Default: NA
        public DLLFlags Flags;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Difference
    {
        public ushort MenuNumber;
        public ushort ParNumber;
        public long ParValue1;
        public long ParValue2;
        public long ParDefault;
        public long ParMin;
        public long ParMax;
        public int Fault;
    }

    /// <summary>
    /// Field order is the wire layout; the padding fields keep Signature and the IDs where the
    /// native side expects them.
    /// </summary>
    public struct ExtendedConfig
    {
        public uint BlockId; // BlockId for ConfigMessage.
        public RawConfig RawConfig;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Padding1;
        public ulong Signature; // Signature of this struct
        public byte ValidityFlag;
        /// <summary>
        /// Three pad bytes after the one-byte ValidityFlag bring the next field to a 4-byte offset.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Padding2;
        public uint LidBlockId; // BlockId for LIDBlock
        public SecurityId LoginId;
        public SecurityId ModuleId;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LidBlock
    {
        public uint BlockId;
        public SecurityId LoginId;
        public SecurityId ModuleId;
        public SecurityId SessionId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Padding;
        public ulong Timestamp;
    }

    public struct RawConfig
    {
        /// <summary>
        /// The array must hold exactly 17408 bytes for marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17408)]
        public byte[] RawBytes;
    }
}
