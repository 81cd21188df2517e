using System;

namespace FenveZa.Properties
{
    /// <summary>
    /// List of generic property types and possible constraints
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// Empty, "no value" placeholder (use default value)
        /// </summary>
        Empty = 0,

        /// <summary>
        /// True or false
        /// </summary>
        Boolean,

        /// <summary>
        /// Number (integer may have min./max. constraints)
        /// </summary>
        Integer,

        /// <summary>
        /// Unsigned integer (positive integers only, may have max. constraint)
        /// </summary>
        UnsignedInteger,

        /// <summary>
        /// Fixed point decimal number
        /// </summary>
        Decimal,

        /// <summary>
        /// Floating point number
        /// </summary>
        FloatingPoint,

        /// <summary>
        /// Translatable string
        /// </summary>
        TranslatableString,

        /// <summary>
        /// List of mnemonics
        /// </summary>
        MnemonicList,

        /// <summary>
        /// Filepath to a file
        /// </summary>
        File,

        /// <summary>
        /// Any other serialisable type
        /// </summary>
        Object,

        /// <summary>
        /// Text string
        /// </summary>
        String,

        /// <summary>
        /// Informative text of a menu or parameter (caption, keypad text), a string.
        /// </summary>
        Informative = String,

        // The names the database client (FenveZa.DatabaseClient) uses for the database type codes.
        Bool = Boolean,
        Enum = Boolean,
        Numeric = Integer,
        Enumerated = Integer,
        Unsigned = UnsignedInteger,
        Float = FloatingPoint,
        Real = FloatingPoint,
        EnumType = MnemonicList
        ,
        // The names device support (FenveZa.DeviceSupport) uses for the database property types.
        BooleanNumeric = Boolean,
        Bit = Boolean,
        PBoolean = Boolean,
        Int = Integer,
        Int16 = Integer,
        Number = Integer,
        PInt = Integer,
        UInt = UnsignedInteger,
        HexNumeric = UnsignedInteger,
        PDecimal = Decimal,
        Double = FloatingPoint,
        PDouble = FloatingPoint,
        Blob = TranslatableString,
        Enumeration = MnemonicList,
        BinaryData = File,
        PString = String,
        // The type the firmware transfer's (FenveZa.Virgo.Drive.FirmwareTransfer) plain parameters give
        // each of their properties (value chosen).
        Device = 11
    }
}
