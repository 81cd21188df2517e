using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Definitions
{
    /// <summary>
    /// Represents a definition of an autotune test
    /// </summary>
    internal class AutotuneTestDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutotuneTestDefinition" /> class
        /// </summary>
        /// <param name="autotuneTest">the type of autotune test</param>
        /// <param name="description">the description of this autotune test definition</param>
        public AutotuneTestDefinition(AutotuneTestType autotuneTest, string description)
        {
            // Both values are set once here and are read-only afterwards. The description is
            // stored exactly as given.
            AutotuneTest = autotuneTest;
            Description = description;
        }

        /// <summary>
        /// Gets the type of autotune test
        /// </summary>
        public AutotuneTestType AutotuneTest { get; private set; }

        /// <summary>
        /// Gets the description of this autotune test definition
        /// </summary>
        public string Description { get; private set; }
    }
}
