using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Markup;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents the base class for <see cref="DataFilter"/> classes that have child data filters.
	/// </summary>
	[ContentProperty("DataFilters")]
	public abstract class DataFilterMultipleChildBase : DataFilter {

		// Private members
		private DataFilterCollection dataFilters;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataFilterMultipleChildBase"/> class.
		/// </summary>
		protected DataFilterMultipleChildBase() {

			// Create child controls
			this.dataFilters = new DataFilterCollection(this);

			// Event handlers
			this.DataFilters.CollectionChanged += new NotifyCollectionChangedEventHandler(OnDataFiltersCollectionChanged);
		}

		///	<summary>
		///	Called when the <see cref="ObservableCollection{T}.CollectionChanged"/> event occurs.
		///	</summary>
		///	<param name="eventSource">The source of the event.</param>
		///	<param name="e">An object that contains the event data.</param>
		private void OnDataFiltersCollectionChanged(object eventSource, NotifyCollectionChangedEventArgs e) {
			this.OnFilterChanged();
		}

		/// <summary>
		/// Gets the child data filters.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataFilterCollection DataFilters {
			get { return dataFilters; }
		}

		protected override IEnumerator LogicalChildren {
			get {
				return LogicalTreeHelperExtended.Merge(
					base.LogicalChildren,
					this.DataFilters
				);
			}
		}
	}
}
