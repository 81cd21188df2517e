using System;

namespace FenveZa.GuidedSetup.Shared.Enums
{
    [Flags]
    public enum IoDirection
    {
        /// <summary>
        /// This is a bit mask; test a combined value with HasFlag or a bitwise AND.
        /// </summary>
        None = 0b0000, // Flags bitmask no output
        Input = 0b0001, // Inputs
        Output = 0b0010, // Outputs
        IoInput = 0b0100, // I/O configured as inputs
        IoOutput = 0b1000, // I/O configured as outputs
        /// <summary>
        /// AllInput is 0b0101, matching both plain inputs and I/O configured as inputs.
        /// </summary>
        AllInput = Input | IoInput,
        AllOutput = Output | IoOutput,
        // Names the solar pump setup (167) uses for input terminals (and I/O configured as inputs).
        Destination = AllInput,
        In = AllInput,
        // Inputs and outputs alike (the pump and flow setup, FenveZa.GuidedSetup.PumpAndFlow).
        Both = AllInput | AllOutput
    }
}
