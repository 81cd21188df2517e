/*
 * Describes one difference row between compare sources: the kind of difference, the item, the
 * values from each source, a note and a highlight colour.
 */
namespace FenveZa.Virgo.UI.Views.ParameterCompare.Models
{
    using System.Windows.Media;

    /// <summary>
    /// Simple item representing a difference between two comparison sources.
    /// </summary>
    public class DiffItem
    {
        public DiffItem()
        {
        }

        /// <summary>
        /// Leaves Values null and Note empty, for rows that carry no values from the sources.
        /// </summary>
        public DiffItem(DiffCategory category, string item)
            : this(category, item, null, string.Empty)
        {
        }

        /// <summary>
        /// HighlightColor starts transparent only through this constructor. The parameterless
        /// constructor leaves every property unset.
        /// </summary>
        public DiffItem(DiffCategory category, string item, string[] values, string note)
        {
            Category = category;
            Item = item;
            Values = values;
            Note = note;
            HighlightColor = Colors.Transparent;
        }

        public DiffCategory Category { get; set; }

        public string Item { get; set; }

        /// <summary>
        /// Value of items
        /// </summary>
        public string[] Values { get; set; }

        /// <summary>
        /// Note
        /// </summary>
        public string Note { get; set; }

        public Color HighlightColor { get; set; }
    }
}
