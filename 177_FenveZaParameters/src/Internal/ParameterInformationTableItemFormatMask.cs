/*
 * Bit layout of a packed format word: single-bit members are flags, DPX, DFX and UNITSX mask
 * multi-bit fields, and the Shift members are bit counts, not masks. Example: (0x300 & DPX) >>
 * DecimalPlacesShift gives 3.
 */
using System;

namespace FenveZa.Parameters.Internal
{
    [Flags]
    internal enum ParameterInformationTableItemFormatMask
    {
        /// <summary>
        /// Is shortcut for number of bytes.
        /// </summary>
        BU = 0x1,
        W = 0x2,
        NR = 0x4,
        PT = 0x8,
        NV = 0x10,
        NC = 0x20,
        RA = 0x40,
        ND = 0x80,
        DPX = 0xF00,
        DecimalPlacesShift = 8,
        VM = 0x1000,
        TE = 0x2000,
        DE = 0x4000,
        FI = 0x8000,
        PR = 0x10000,
        DFX = 0x1E0000,
        DisplayFormatShift = 17,
        FL = 0x200000,
        UNITSX = 0x3FC00000,
        UnitsShift = 22
    }
}
