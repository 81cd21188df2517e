namespace FenveZa.UICommon.WPFCustomControls
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A collection of column header definitions that can be looked up by key.
    /// </summary>
    public class DynamicDataGridColumnHeaderInfoCollection : ObservableCollection<DynamicDataGridColumnHeaderInfo>
    {
        /// <summary>
        /// Gets or sets the value for Key
        /// </summary>
        /// <param name="key">Key name as string.</param>
        /// <returns>The matching value.</returns>
        public DynamicDataGridColumnHeaderInfo this[string key]
        {
            // A linear scan. The first entry whose Key matches wins, and an unknown key gives null
            // instead of throwing.
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Key == key)
                    {
                        return this[i];
                    }
                }

                return null;
            }

            set
            {
                // The indexer's key argument is not used here. value.Key picks the entry to
                // replace in place, and if nothing matches, the value is appended.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Key == value.Key)
                    {
                        this[i] = value;
                        return;
                    }
                }

                Add(value);
            }
        }
    }
}
