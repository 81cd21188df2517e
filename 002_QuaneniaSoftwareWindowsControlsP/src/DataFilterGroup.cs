using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents multiple child filters that are combined into a single filter.
	/// </summary>
	[DesignTimeVisible(false)]
	public class DataFilterGroup : DataFilterMultipleChildBase {

		/// <summary>
		/// Identifies the <see cref="Operation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty OperationProperty = DependencyProperty.Register("Operation",
			typeof(DataFilterGroupOperation), typeof(DataFilterGroup), new FrameworkPropertyMetadata(DataFilterGroupOperation.And,
			new PropertyChangedCallback(OnOperationChanged)));

		/// <summary>
		/// Called when <see cref="OperationProperty"/> is changed.
		/// </summary>
		private static void OnOperationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			DataFilterGroup obj = (DataFilterGroup)d;
			obj.OnFilterChanged();
		}

		/// <summary>
		/// Gets or sets the operation used to combine nested filters.
		/// </summary>
		/// <value>A <see cref="DataFilterGroupOperation"/> value representing the operation that is used to combine the 
		/// nested filters.  The default value is <see cref="DataFilterGroupOperation.And"/>.</value>
		public DataFilterGroupOperation Operation {
			get { return (DataFilterGroupOperation)GetValue(OperationProperty); }
			set { SetValue(OperationProperty, value); }
		}

		/// <summary>
		/// Applies the current filter to the specified <see cref="IDataAccessor"/> object.
		/// </summary>
		/// <param name="dataAccessor">The <see cref="IDataAccessor"/> to filter.</param>
		/// <returns><c>true</c> if the filter is matched; otherwise, <c>false</c>.</returns>
		public override bool Filter(IDataAccessor dataAccessor) {
			if (this.IsEnabled) {
				if (this.Operation == DataFilterGroupOperation.And) {
					bool result = false;
					foreach (IDataFilter filter in this.DataFilters)
						if ((filter != null) && (filter.IsEnabled)) {
							if (!filter.Filter(dataAccessor)) return false;
							result = true;
						}
					return result;
				}
				else {
					foreach (IDataFilter filter in this.DataFilters)
						if ((filter != null) && (filter.IsEnabled)) {
							if (filter.Filter(dataAccessor)) return true;
						}
					return false;
				}
			}

			return false;
		}
	}

}
