/*
 * Holds one named value from a parsed data file plus a map of sub-item names to string values;
 * Family.BuildContent reads the "Product" entry's Items as product names and numbers.
 */
using System.Collections.Generic;

namespace FenveZa.DatabaseServices
{
    internal class DataFileProperty
    {
        // properties
        public string Name { get; set; }
        public string Value { get; set; }
        public Dictionary<string, string> Items { get; set; }

        // constructors
        public DataFileProperty(string name, string value)
        {
            Name = name;
            Value = value;
            Items = new Dictionary<string, string>();
        }
    }
}
