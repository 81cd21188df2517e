using System;
using System.Collections;
using System.Collections.Generic;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Extended Database Additional Info collection of strings
    /// </summary>
    [Serializable]
    public class StringCollection : DatabaseEntryItem, IStringCollectionItem
    {
        #region Member Fields

        /// <summary>
        /// Holds the strings in insertion order; duplicates and nulls are kept.
        /// </summary>
        private readonly List<string> _strings = new List<string>();

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the StringCollection class.
        /// </summary>
        public StringCollection(){}

        /// <summary>
        /// Initializes a new instance of the StringCollection class.
        /// </summary>
        /// <param name="values">The values.</param>
        public StringCollection(IEnumerable<string> values)
        {
            // Throws when values is null; the factory checks this first.
            _strings.AddRange(values);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        public static string NodeIdentifier => "StringCollection";

        #endregion

        #region IList<string> Members

        /// <summary>
        /// Gets or sets the <see cref="System.String"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public string this[int index]
        {
            // Out-of-range indexes throw as List does.
            get { return _strings[index]; }
            set { _strings[index] = value; }
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        public int Count => _strings.Count;

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(string item)
        {
            _strings.Add(item);
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        public void Clear()
        {
            _strings.Clear();
        }

        /// <summary>
        /// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
        /// <returns>
        /// true if <paramref name="item"/> is found in the <see cref="T:System.Collections.Generic.ICollection`1"/>; 
        /// otherwise, false.
        /// </returns>
        public bool Contains(string item)
        {
            return _strings.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements 
        /// copied from <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// The <see cref="T:System.Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in <paramref name="array"/> at which copying begins.
        /// </param>
        public void CopyTo(string[] array, int arrayIndex)
        {
            _strings.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<string> GetEnumerator()
        {
            return _strings.GetEnumerator();
        }

        /// <summary>
        /// Returns -1 when the item is absent.
        /// </summary>
        public int IndexOf(string item)
        {
            return _strings.IndexOf(item);
        }

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void Insert(int index, string item)
        {
            _strings.Insert(index, item);
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public bool Remove(string item)
        {
            // Removes only the first match and returns false when none is found.
            return _strings.Remove(item);
        }

        /// <summary>
        /// Removes at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            _strings.RemoveAt(index);
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
	    /// Returns an enumerator that iterates through a collection.
	    /// </summary>
	    /// <returns>
	    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
	    /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _strings.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Creates a string representation of this object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            string s = string.Empty;

            // Strings holding commas cannot be told apart once joined, so this form is not meant
            // to be split back.
            foreach (string str in _strings)
            {
                s += str + ",";
            }
            // Removes the separator after the last string, but also any commas at the end of that
            // string itself; an empty list gives an empty string.
            s = s.TrimEnd(',');
            return s;
        }
    }
}
