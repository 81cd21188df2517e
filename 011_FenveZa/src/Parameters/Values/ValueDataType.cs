using System;

namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Data type of the value representation
    /// </summary>
    public enum ValueDataType
    {
        /// <summary>
        /// Unknown or ill-defined data type
        /// </summary>
        Number = -1,

        /// <summary>
        /// Boolean (true or false)
        /// </summary>
        Boolean = 0,

        /// <summary>
        /// Signed 8-bit integer value
        /// </summary>
        Int8,

        /// <summary>
        /// Unsigned 8-bit integer value
        /// </summary>
        UInt8,

        /// <summary>
        /// Signed 16-bit integer value
        /// </summary>
        Int16,

        /// <summary>
        /// Unsigned 16-bit integer value
        /// </summary>
        UInt16,

        /// <summary>
        /// Signed 32-bit integer value
        /// </summary>
        Int32,

        /// <summary>
        /// Unsigned 32-bit integer value
        /// </summary>
        UInt32,

        /// <summary>
        /// Signed 64-bit integer value
        /// </summary>
        Int64,

        /// <summary>
        /// Unsigned 64-bit integer value
        /// </summary>
        UInt64,

        /// <summary>
        /// Single precision floating point
        /// </summary>
        Single = 20,

        /// <summary>
        /// Double precision floating point
        /// </summary>
        Double,

        /// <summary>
        /// Translatable string reference
        /// </summary>
        StringId = 30,

        /// <summary>
        /// Text string
        /// </summary>
        String,

        // Names of the same types used by the comms layer.
        IsUnknown = Number,
        CTBool = Boolean,
        CTByte = Int8,
        CTUByte = UInt8,
        CTShort = Int16,
        CTUShort = UInt16,
        CTInt32 = Int32,
        CTUInt32 = UInt32,
        CTFloat = Single,
        CTDouble = Double,
        // Names the connection manager (041) uses when writing values.
        Bool = Boolean,
        FmtFPInt32 = Int32,
        FmtFPUInt32 = UInt32,
        CMPMask = UInt8,
        PValueDouble = Double
    }
}
