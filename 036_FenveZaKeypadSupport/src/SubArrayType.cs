namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// Indicates the different array types
    /// </summary>
    internal enum SubArrayType
    {
        /// <summary>
        /// Core
        /// </summary>
        Core = 0,

        /// <summary>
        /// Application
        /// </summary>
        Applications = 1,

        /// <summary>
        /// Derivative
        /// </summary>
        Derivative = 2,

        /// <summary>
        /// UserProgram
        /// </summary>
        UserProgram = 3,

        /// <summary>
        /// Option Setup
        /// </summary>
        OptionSetup = 4,

        /// <summary>
        /// Option Application
        /// </summary>
        OptionApplication = 5,
    }
}
