using System;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Public switches for a comparison.
    /// </summary>
    [Flags]
    public enum CompareOptions
    {
        // Exhaustive compare of all devices values and parameters
        None = 0x0001,

        /// <summary>
        /// This excludes from the comparison all differences in Menu 0.
        /// </summary>
        SkipMenuZero = 0x0002,

        /// <summary>
        /// Removes MnemonicCaption entries from the result after comparing.
        /// </summary>
        SuppressMnemonicCaption = 0x0004,

        // Parameter by parameter compare (exclude firmware and comments)
        ParameterCompare = 0x0008 | SkipMenuZero,

        /// <summary>
        /// Adds default-based value checks and also implies skipping menu 0 and non-parameter data.
        /// </summary>
        CompareToDefaults = 0x0010,

        /// <summary>
        /// Keeps read-only parameters in the comparison (the EtherCAT startup list export asks for it). The compare engine
        /// never leaves read-only parameters out, so this adds nothing to what it reports.
        /// </summary>
        IncludeReadonlyParameters = 0x0020

    }
}
