using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;

namespace FenveZa.Virgo.Common.DriveControls.ParameterListings
{
    /// <summary>
    /// The columns of the parameter listings, shared by every listing (and by printing), in the
    /// order of the listing's data grid: number, caption, keypad, categories, value, target.
    /// Number and value are always shown.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ParameterListingColumnManager
    {
        public ParameterListingColumnManager()
        {
            Columns = new[]
            {
                new CustomisableColumn("number", 0, new DataGridLength(1, DataGridLengthUnitType.Auto), false),
                new CustomisableColumn("caption", 1, new DataGridLength(2, DataGridLengthUnitType.Star), true),
                new CustomisableColumn("keypad", 2, new DataGridLength(1, DataGridLengthUnitType.Star), true),
                new CustomisableColumn("categories", 3, new DataGridLength(1, DataGridLengthUnitType.Star), true),
                new CustomisableColumn("value", 4, new DataGridLength(1, DataGridLengthUnitType.Star), false),
                new CustomisableColumn("target", 5, new DataGridLength(2, DataGridLengthUnitType.Star), true),
            };
        }

        public CustomisableColumn[] Columns { get; private set; }

        /// <summary>
        /// The columns the user may hide.
        /// </summary>
        public IEnumerable<CustomisableColumn> HidableColumns
        {
            get { return Columns.Where(column => column.IsHidable); }
        }

        public void ResetColumnProperties()
        {
            foreach (var column in Columns)
            {
                column.Reset();
            }
        }
    }
}
