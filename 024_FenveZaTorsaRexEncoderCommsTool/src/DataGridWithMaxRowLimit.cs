using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// A data grid that stops offering a new row once its items reach MaxRows (168, the most nameplate records an
    /// encoder takes). The limit is looked at again when the items change and when the grid is enabled.
    /// </summary>
    public class DataGridWithMaxRowLimit : DataGrid
    {
        public static readonly DependencyProperty MaxRowsProperty =
            DependencyProperty.Register("MaxRows", typeof(int), typeof(DataGridWithMaxRowLimit), new PropertyMetadata(168));

        public DataGridWithMaxRowLimit()
        {
            IsEnabledChanged += (sender, e) => ApplyRowLimit();
        }

        public int MaxRows
        {
            get { return (int)GetValue(MaxRowsProperty); }
            set { SetValue(MaxRowsProperty, value); }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ApplyRowLimit();
        }

        private void ApplyRowLimit()
        {
            var items = ItemsSource as ICollection;
            CanUserAddRows = items == null || items.Count < MaxRows;
        }
    }
}
