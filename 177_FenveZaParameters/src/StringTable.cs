/*
 * Parses a byte block into a map from string id to text by calling ExtractStringId repeatedly,
 * with each call moving ptr past the entry it read. Lookups through the indexer or Get return an
 * empty string for an unknown id, so Exists is the way to tell a missing id from one mapped to
 * empty text.
 */
using FenveZa.Parameters.ExtensionMethods;
using System.Collections.Generic;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Helper class that provides access to the string information in an ParameterDatabase.
    /// </summary>
    public class StringTable
    {
        #region Fields

        private readonly Dictionary<int, string> _stringTable;

        #endregion Fields

        #region Constructors

        public StringTable(byte[] stringData)
        {
            _stringTable = new Dictionary<int, string>();

            int ptr = 0;

            // An empty block gives an empty table, and every lookup then returns the empty string.
            while (ptr < stringData.Length)
            {
                (int, string) stringInfo = stringData.ExtractStringId(ref ptr);

                // Dictionary.Add throws ArgumentException on a repeated id, so the block may hold
                // each id only once.
                _stringTable.Add(stringInfo.Item1, stringInfo.Item2);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The string table access accessor.
        /// </summary>
        /// <param name="id">String id.</param>
        /// <returns>The string.</returns>
        public string this[int id]
        {
            get
            {
                return _stringTable.GetValueOrDefault(id, string.Empty);
            }
        }

        #endregion Properties

        #region Methods

        public bool Exists(int id)
        {
            return _stringTable.ContainsKey(id);
        }

        public string Get(int id)
        {
            return _stringTable.GetValueOrDefault(id, string.Empty);
        }

        #endregion Methods
    }
}
