namespace FenveZa.DeviceSupport.Devices
{
    using System.Collections.Generic;
    using NLog;

    /// <summary>
    /// Provides access to a set of strings.
    /// </summary>
    internal class Language
    {
        /// <summary>
        /// The caller's dictionary is held by reference, so later changes to it show through here.
        /// </summary>
        private readonly IDictionary<int, string> _texts;

        internal Language(IDictionary<int, string> strings)
        {
            _texts = strings;
        }

        /// <summary>
        /// Get matching text for the given string identifier.
        /// </summary>
        /// <param name="textId">String identifier.</param>
        /// <returns>Text on success otherwise empty string.</returns>
        internal string GetText(int textId)
        {
            // The success flag is dropped. A missing or failing lookup yields an empty string,
            // never null.
            string result;
            TryGetText(textId, out result);

            return result;
        }

        /// <summary>
        /// Get string by identifier.
        /// </summary>
        /// <param name="textId">Identifier of the required string.</param>
        /// <returns>String or default string on error.</returns>
        internal string this[int textId]
        {
            get { return GetText(textId); }
        }

        /// <summary>
        /// Get a list of string identifiers for this language.
        /// </summary>
        internal IEnumerable<int> Keys
        {
            get { return _texts.Keys; }
        }

        /// <summary>
        /// Get matching text for the given string identifier.
        /// </summary>
        /// <param name="textId">String identifier.</param>
        /// <param name="text">String on success.</param>
        /// <returns>Result code, string value.</returns>
        internal bool TryGetText(int textId, out string text)
        {
            // Any exception from the lookup is logged and reported as a miss. A plain miss is
            // logged as a warning.
            try
            {
                string result;
                if (_texts.TryGetValue(textId, out result))
                {
                    text = result;
                    return true;
                }
                Log.Warn("String ID {0} missing", textId);
            }
            catch
            {
                Log.Error("Error retrieving string ID {0}", textId);
            }

            // The out value is always assigned, so callers can use it even on failure.
            text = string.Empty;
            return false;
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
