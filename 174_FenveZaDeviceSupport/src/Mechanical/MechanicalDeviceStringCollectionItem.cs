using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Mechanical device string collection item.
    /// </summary>
    [Serializable]
    public class MechanicalDeviceStringCollectionItem : MechanicalDeviceItem, IList<string>
    {
        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        public static string NodeIdentifier
        {
            get
            {
                return "StringCollection";
            }
        }

        /// <summary>
        /// _strings.
        /// </summary>
        private readonly List<string> _strings = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalDeviceStringCollectionItem"/> class.
        /// </summary>
        public MechanicalDeviceStringCollectionItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalDeviceStringCollectionItem"/> class.
        /// </summary>
        /// <param name="values">values.</param>
        public MechanicalDeviceStringCollectionItem(IEnumerable<string> values)
        {
            // A null values argument throws here, from AddRange.
            _strings.AddRange(values);
        }

        /// <summary>
        /// Gets or sets string by index.
        /// </summary>
        /// <param name="index">index.</param>
        /// <returns>At index.</returns>
        public string this[int index]
        {
            get
            {
                return _strings[index];
            }

            set
            {
                // The index must be within the current Count; the setter replaces an item and
                // never grows the list.
                _strings[index] = value;
            }
        }

        /// <summary>
        /// Gets count.
        /// </summary>
        public int Count
        {
            get
            {
                return _strings.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // The collection is always editable through the IList members, whatever state the
                // owning entry is in.
                return false;
            }
        }

        /// <summary>
        /// Add string.
        /// </summary>
        /// <param name="item">item.</param>
        public void Add(string item)
        {
            _strings.Add(item);
        }

        /// <summary>
        /// Clear collection.
        /// </summary>
        public void Clear()
        {
            _strings.Clear();
        }

        /// <summary>
        /// Collection contains item.
        /// </summary>
        /// <param name="item">item.</param>
        /// <returns>Is in collection.</returns>
        public bool Contains(string item)
        {
            return _strings.Contains(item);
        }

        /// <summary>
        /// Copy to array.
        /// </summary>
        /// <param name="array">array.</param>
        /// <param name="arrayIndex">array index.</param>
        public void CopyTo(string[] array, int arrayIndex)
        {
            _strings.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets enumerator.
        /// </summary>
        /// <returns>enumerator.</returns>
        public IEnumerator<string> GetEnumerator()
        {
            return _strings.GetEnumerator();
        }

        /// <summary>
        /// Get index of specified string.
        /// </summary>
        /// <param name="item">item.</param>
        /// <returns>index.</returns>
        public int IndexOf(string item)
        {
            return _strings.IndexOf(item);
        }

        /// <summary>
        /// Insert item at index.
        /// </summary>
        /// <param name="index">index.</param>
        /// <param name="item">item.</param>
        public void Insert(int index, string item)
        {
            _strings.Insert(index, item);
        }

        /// <summary>
        /// Remove item from collection.
        /// </summary>
        /// <param name="item">item.</param>
        /// <returns>is removed.</returns>
        public bool Remove(string item)
        {
            return _strings.Remove(item);
        }

        /// <summary>
        /// Removes item at index.
        /// </summary>
        /// <param name="index">index.</param>
        public void RemoveAt(int index)
        {
            _strings.RemoveAt(index);
        }

        /// <summary>
        /// Gets enumerator.
        /// </summary>
        /// <returns>enumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _strings.GetEnumerator();
        }

        /// <summary>
        /// To string.
        /// </summary>
        /// <returns>string.</returns>
        public override string ToString()
        {
            // Joined with commas and no spaces, e.g. "a","b","c" gives "a,b,c"; an empty
            // collection gives an empty string.
            string returnval = string.Empty;
            foreach (var value in this._strings)
            {
                returnval += value + ",";
            }

            // TrimEnd removes every trailing comma, so values that end in commas, or empty last
            // values, lose those commas as well.
            return returnval.TrimEnd(',');
        }
    }
}
