/*
 * Holds one listing column's layout state together with fixed defaults. The constructor records
 * the id, default width, default position and whether the column may be hidden, then Reset applies
 * the defaults so a new column starts visible. Every layout setter raises a change notification
 * even when the value is unchanged.
 */
using System.Windows.Controls;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.Common.DriveControls.ParameterListings
{
    /// <summary>
    /// One column of the parameter listings: the listing's data grid binds its width, visibility
    /// and position to it, the ribbon its visibility.
    /// </summary>
    public class CustomisableColumn : ViewModelBase
    {
        private string _caption;
        private DataGridLength _width;
        private bool _isVisible;
        private int _displayIndex;

        public CustomisableColumn(string columnId, int displayIndex, DataGridLength defaultWidth, bool isHidable)
        {
            ColumnId = columnId;
            DefaultDisplayIndex = displayIndex;
            DefaultWidth = defaultWidth;
            IsHidable = isHidable;
            // Reset goes through the property setters, so a reset raises notifications for width,
            // position and visibility.
            Reset();
        }

        /// <summary>
        /// Set once in the constructor; together with the defaults it lets a column be identified
        /// and restored.
        /// </summary>
        public string ColumnId { get; private set; }

        /// <summary>
        /// Stored for callers; the IsVisible setter does not check it.
        /// </summary>
        public bool IsHidable { get; private set; }

        public DataGridLength DefaultWidth { get; private set; }

        public int DefaultDisplayIndex { get; private set; }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public DataGridLength Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged(nameof(Width));
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public int DisplayIndex
        {
            get { return _displayIndex; }
            set
            {
                _displayIndex = value;
                RaisePropertyChanged(nameof(DisplayIndex));
            }
        }

        /// <summary>
        /// Back to the default width and position, shown.
        /// </summary>
        public void Reset()
        {
            Width = DefaultWidth;
            DisplayIndex = DefaultDisplayIndex;
            // Reset always shows the column, whether it is hidable or not.
            IsVisible = true;
        }
    }
}
