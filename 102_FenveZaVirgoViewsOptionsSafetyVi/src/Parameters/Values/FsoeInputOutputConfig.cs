/*
 * Decodes a packed parameter value into counts of integer and Boolean inputs and outputs, one
 * 4-bit field each in the low 16 bits. For 0x2131 this gives 2 integer inputs, 8 Boolean inputs, 3
 * integer outputs and 8 Boolean outputs. Bits above the low 16 are ignored.
 */
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public class FsoeInputOutputConfig
    {
        internal FsoeInputOutputConfig(Int32 parameterValue)
        {
            Value = parameterValue;

            // Each field ranges 0 to 15, so the Boolean counts range 0 to 120 in steps of 8.
            int _intInputConfigCode     = (parameterValue & 0xF000) >> 12;
            int _boolInputConfigCode    = (parameterValue & 0x0F00) >> 8;
            int _intOutputConfigCode    = (parameterValue & 0x00F0) >> 4;
            int _boolOutputConfigCode   = (parameterValue & 0x000F);

            IntInputCount = _intInputConfigCode;
            BoolInputCount = _boolInputConfigCode * 8;  // each "count" is 1 byte containing 8 Booleans
            IntOutputCount = _intOutputConfigCode;
            BoolOutputCount = _boolOutputConfigCode * 8; // each "count" is 1 byte containing 8 Booleans
        }

        public int IntInputCount { get; }
        public int BoolInputCount { get; }
        public int IntOutputCount { get; }
        public int BoolOutputCount { get;}

        /// <summary>
        /// Keeps the undecoded value as passed in, including any higher bits.
        /// </summary>
        internal int Value { get; }
    }
}
