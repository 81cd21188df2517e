namespace FenveZa.Scope
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// INI text given as its lines: "[Section]" headers and "Name=Value" entries, sections kept in
    /// file order. Lines before the first header, blank lines and ';' comments are skipped.
    /// </summary>
    internal class IniFile
    {
        private readonly List<string> _sections = new List<string>();
        private readonly Dictionary<string, Dictionary<string, string>> _values = new Dictionary<string, Dictionary<string, string>>();

        public IniFile(IEnumerable<string> lines)
        {
            Dictionary<string, string> section = null;
            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!_values.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>();
                        _values.Add(name, section);
                        _sections.Add(name);
                    }
                }
                else if (section != null)
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        section[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public IEnumerable<string> Sections => _sections;

        /// <summary>The name:value pairs of a section, or null when there is no such section.</summary>
        public Dictionary<string, string> AsDictionary(string sectionName)
        {
            Dictionary<string, string> section;
            return _values.TryGetValue(sectionName, out section) ? new Dictionary<string, string>(section) : null;
        }
    }
}
