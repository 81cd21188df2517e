using System;

namespace FenveZa.Parameters
{
    /// <summary>
    /// The internal form of CompareOptions used while walking parameters.
    /// </summary>
    [Flags]
    public enum CompareSkipFlags
    {
        // Exhaustive compare of all devices values and parameters. Defaults included
        None = 0x00,

        // excludes all differences for Menu 0, these are related to option setup and ratings
        SkipMenu0 = 0x01,

        /// <summary>
        /// Limits reporting to value differences and stops the per-property checks for each
        /// parameter.
        /// </summary>
        SkipNonParameter = 0x20,

        /// <summary>
        /// Enables the default-based value rules.
        /// </summary>
        CompareToDefault = 0x40,

        // excludes all differences for Menu 15 (MDrives)
        SkipMenu15 = 0x02,

        /// <summary>
        /// Excludes menu 16.
        /// </summary>
        SkipMenu16 = 0x04,

        /// <summary>
        /// Excludes menu 17.
        /// </summary>
        SkipMenu17 = 0x08,

        /// <summary>
        /// Excludes menu 24.
        /// </summary>
        SkipMenu24 = 0x10,

    }
}
