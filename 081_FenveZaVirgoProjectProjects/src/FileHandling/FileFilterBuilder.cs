namespace FenveZa.Virgo.Project.Projects.FileHandling
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Helper to build a filter list for filesystem dialogs
    /// </summary>
    internal class FileFilterBuilder
    {
        #region Fields

        /// <summary>
        /// List of extensions included.
        /// </summary>
        private readonly List<string> _extensions = new List<string>();

        /// <summary>
        /// Current filter string
        /// </summary>
        private string _filter = string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// Add another details in the filter list.
        /// </summary>
        /// <param name="displayName">Name to display in the dialog</param>
        /// <param name="extension">File extension(with .)</param>
        public void Add(string displayName, string extension)
        {
            // The filter pair follows the dialog format "display|pattern". For "Project" and
            // ".abc" this gives "Project (*.abc)|*.abc".
            var filter = string.Format("{0} (*{1})|*{1}", displayName, extension);
            if (_filter.Length > 0)
            {
                // Entries are joined with "|", so the whole string stays a flat list of
                // alternating display and pattern parts.
                _filter += "|";
            }

            _filter += filter;

            // Keep list of extensions for filtering/checking
            _extensions.Add(extension);
        }

        /// <summary>
        /// Add a filter item from existing string.
        /// </summary>
        /// <param name="filter">Filter string</param>
        public void AddFilter(string filter)
        {
            // Only the first display|pattern pair is taken, and the pattern must be a single
            // "*.ext" with word characters only. A filter that does not match is ignored without
            // any error.
            var regex = new Regex(@"(.*?)\s*(\(\*.*\))?\|\*(\.\w+)");
            Match match = regex.Match(filter);

            if (match.Success && match.Groups.Count == 4)
            {
                Add(match.Groups[1].ToString(), match.Groups[3].ToString());
            }
        }

        /// <summary>
        /// Check if filter contains a given extension.
        /// </summary>
        /// <param name="extension">Extension to test</param>
        /// <returns>True if extension is contained in filter.</returns>
        public bool ContainsExtension(string extension)
        {
            // The comparison ignores case using the current culture, and the dot must be included,
            // for example ".abc".
            var ext = extension.ToLower();
            return _extensions.Any(x => x.ToLower() == ext);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Current filter list.
        /// </summary>
        public string Filter
        {
            get
            {
                return _filter;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>current filter string</returns>
        public override string ToString()
        {
            return _filter;
        }

        #endregion
    }
}
