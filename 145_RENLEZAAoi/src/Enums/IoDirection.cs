namespace RENLEZA.Aoi.Enums {
    using System;

    /// <summary>
    /// Input / Output direction.
    /// </summary>
    [Flags]
    public enum IoDirection {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Input.
        /// </summary>
        Input = 1,

        /// <summary>
        /// Output.
        /// </summary>
        Output = 2,

        /// <summary>
        /// The Network I/O input.
        /// </summary>
        IoInput = 4,

        /// <summary>
        /// The Network I/O output.
        /// </summary>
        IoOutput = 8,

        /// <summary>
        /// All input selection mask.
        /// </summary>
        AllInput = Input | IoInput,

        /// <summary>
        /// All output selection mask.
        /// </summary>
        AllOutput = Output | IoOutput
    }
}
