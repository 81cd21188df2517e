using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FenveZa.Core.Localisation
{
    /// <summary>
    /// One text in several languages, keyed by culture name ("" for the invariant text).
    /// </summary>
    public class LocalizedStringCollection : Dictionary<string, string>
    {
        /// <summary>
        /// The text for the current UI culture, else for its parent cultures, else the invariant
        /// text, else the first one; null when the collection is empty.
        /// </summary>
        public string Get()
        {
            for (CultureInfo culture = CultureInfo.CurrentUICulture; culture != null; culture = culture.Parent)
            {
                string text;
                if (TryGetValue(culture.Name, out text))
                {
                    return text;
                }

                if (culture.Equals(CultureInfo.InvariantCulture))
                {
                    break;
                }
            }

            return Values.FirstOrDefault();
        }
    }
}
