namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    /// <summary>
    /// Encapsulates an input or output configuration field from Menu 11 Parameter 1 (Safety Options)
    /// </summary>
    public class FsoeInputOutputConfig
    {
        /// <summary>
        /// Only the low 16 bits are decoded. For example 0x2314 gives 2 integer inputs, 24 boolean
        /// inputs, 1 integer output and 8 boolean outputs.
        /// </summary>
        internal FsoeInputOutputConfig(int parameterValue)
        {
            Value = parameterValue;

            // Bit15 - Bit12 -> Number of additional Integer Digital inputs (Only for FSoE masters that support this type of data)
            int intInputCount = (parameterValue & 0xF000) >> 12;

            // Bit11 - Bit8  -> Number of Boolean Digital inputs / 8, rounded up
            int boolInputs = (parameterValue & 0x0F00) >> 8;

            // Bit7 - Bit4    -> Number of additional Integer Digital outputs (Only for FSoE masters that support this type of data)
            int intOutputCount = (parameterValue & 0x00F0) >> 4;

            // Bit3 -  Bit0   -> Number of Boolean Digital outputs / 8, rounded up
            int boolOutputs = (parameterValue & 0x000F);

            IntInputCount = intInputCount;
            // Boolean counts are stored in bytes, so they are always multiples of 8 in the range 0
            // to 120.
            BoolInputCount = boolInputs * 8;
            IntOutputCount = intOutputCount;
            BoolOutputCount = boolOutputs * 8;
        }

        public int IntInputCount { get; }

        public int BoolInputCount { get; }

        public int IntOutputCount { get; }

        public int BoolOutputCount { get; }

        /// <summary>
        /// Holds the raw parameter value unchanged, including any bits above bit 15.
        /// </summary>
        internal int Value { get; }
    }
}
