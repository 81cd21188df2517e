using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options
{
    /// <summary>
    /// Collection of autotune test types
    /// </summary>
    internal class AutotuneTestTypeCollection : Collection<AutotuneTestType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutotuneTestTypeCollection" /> class.
        /// </summary>
        public AutotuneTestTypeCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutotuneTestTypeCollection" /> class.
        /// </summary>
        /// <param name="autotuneTests">The autotune tests.</param>
        public AutotuneTestTypeCollection(IEnumerable<AutotuneTestType> autotuneTests)
        {
            // Items keep the source's enumeration order. A null source throws here.
            foreach (var autotuneTest in autotuneTests)
            {
                Add(autotuneTest);
            }
        }
    }
}
