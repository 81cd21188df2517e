using System;

namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// Bit layout of a parameter's format word. DPX, DFX and UNITSX are multi-bit fields extracted
    /// with the matching shift.
    /// </summary>
    [Flags]
    enum ParameterFormatMask
    {
        BU = 0x01,  // Writable, User

        W = 0x02,  // Writable

        NR = 0x04,  // Non Recallable

        PT = 0x08,  // Point (can move where the decimal place is)

        NV = 0x10,  // Non Visible

        NC = 0x20,  // Non Copyable

        RA = 0x40,  // Read Always

        ND = 0x80,  // No Default

        /// <summary>
        /// Decimal places: (format &amp; DPX) &gt;&gt; DecimalPlacesShift, so 0x300 gives 3.
        /// </summary>
        DPX = 0xF00,   // Decimal place bits
        VM = 0x1000,   // VM  ( Variable Metric )
        TE = 0x2000,   // TE  (Trip Log Event )
        DE = 0x4000,   // DE  ( Destination enumeration)
        FI = 0x8000,   // FI  ( File index )
        PR = 0x10000,  // PR  ( Pointer to Remote parameter)
        /// <summary>
        /// Display formatting occupies bits 17 to 20: (format &amp; DFX) &gt;&gt;
        /// DisplayFormatShift.
        /// </summary>
        DFX = 0x1E0000,  // DF  ( Display Formatting bits )

        FL = 0x00200000,

        // *** Derived enums ***
        UNITSX = 0x3FC00000,       // Unit field bits

        // *** Shifts ***
        DecimalPlacesShift = 8,
        DisplayFormatShift = 17,
        UnitsShift = 22
    }
}
