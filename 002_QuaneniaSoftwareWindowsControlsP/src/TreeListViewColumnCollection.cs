using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents a collection of <see cref="TreeListViewColumn" /> items.
	/// </summary>
	public class TreeListViewColumnCollection : QuaneniaSoftware.Windows.DeferrableObservableCollection<TreeListViewColumn> {

		private PropertyChangedEventHandler onItemPropertyChanged;

		private double cachedTotalWidth = double.NaN;
		private double cachedArrangeWidth = double.NaN; 

		/// <summary>
		/// Occurs when a property value of an item in the collection changes.
		/// </summary>
		[Description("Occurs when a property value of an item in the collection changes")]
		public event PropertyChangedEventHandler ItemPropertyChanged {
			add { this.onItemPropertyChanged += value; }
			remove { this.onItemPropertyChanged -= value; }
		}

		/// <summary>
		/// Called to clear item cache.
		/// </summary>
		internal void ClearItemCache() {
			this.cachedTotalWidth = double.NaN;
			this.cachedArrangeWidth = double.NaN;
		}

		/// <summary>
		/// Calculate arrange width size.
		/// </summary>
		/// <param name="availableWidth">The width available.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal void CalculateArrangeWidths(double availableWidth) {

			int columnCount = this.Count;

			if ((availableWidth == this.cachedArrangeWidth) && (!Double.IsInfinity(this.cachedTotalWidth)))
				return;

			// When the columns were measured with an infinite width, the last star column may need to fill the extra space
			bool expandLastStarColumn = false;
			if (Double.IsInfinity(this.cachedTotalWidth)) {
				double cumulativeTotalWidth = 0;
				foreach (TreeListViewColumn item in this) {
					if (item.IsArrangeWidthSet)
						cumulativeTotalWidth += item.ArrangeWidth;
					else
						cumulativeTotalWidth += item.ArrangeMinWidth;
				}

				if (cumulativeTotalWidth < availableWidth)
					expandLastStarColumn = true;
			}

			// Cache the available width
			this.cachedArrangeWidth = availableWidth;

			// Store values pertinent to the star column widths calculation
			double remainingStarWidth = availableWidth;
			double cumulativeStarWidth = 0;

			// Loop over the columns, resetting their IsArrangeWidthSet property
			int columnIndex;
			TreeListViewColumn column;

			for (columnIndex = 0; columnIndex < columnCount; columnIndex++) {
				column = this[columnIndex];
				column.IsArrangeWidthSet = false;
				GridLength width = column.Width;
				if ((width.IsStar) && (((expandLastStarColumn) && (columnIndex == columnCount - 1)) || (!Double.IsInfinity(column.MeasureAvailableWidth))))
					cumulativeStarWidth += width.Value;
				else
					remainingStarWidth -= column.ArrangeMinWidth;
			}

			// Apply min/max constraints and continue proportioning the remaining star widths
			if (!Double.IsInfinity(this.cachedTotalWidth)) {
				foreach (TreeListViewColumn item in this) {
					if (item.Width.IsStar) {
						double starWidth = item.Width.Value * (cumulativeStarWidth == 0 ? 0 : Math.Max(0, remainingStarWidth) / cumulativeStarWidth);

						if (starWidth < item.MinWidth) {
							cumulativeStarWidth -= item.Width.Value;
							remainingStarWidth -= item.MinWidth;
							item.IsArrangeWidthSet = true;
							item.ArrangeWidth = item.MinWidth;
						}
						else if (starWidth > item.MaxWidth) {
							cumulativeStarWidth -= item.Width.Value;
							remainingStarWidth -= item.MaxWidth;
							item.IsArrangeWidthSet = true;
							item.ArrangeWidth = item.MaxWidth;
						}
					}
				}
			}

			// Calculate star widths
			double starScale = (cumulativeStarWidth == 0 ? 0 : Math.Max(0, remainingStarWidth) / cumulativeStarWidth);
			double cumulativeWidth;
			double cumulativeOffset = 0;

			for (columnIndex = 0; columnIndex < columnCount; columnIndex++) {
				column = this[columnIndex];
				if (column.IsArrangeWidthSet)
					cumulativeWidth = column.ArrangeWidth;
				else if ((column.Width.IsStar) && (((expandLastStarColumn) && (columnIndex == columnCount - 1)) || (!Double.IsInfinity(column.MeasureAvailableWidth))))
					cumulativeWidth = column.Width.Value * starScale;
				else
					cumulativeWidth = column.ArrangeMinWidth;

				column.ArrangeOffset = cumulativeOffset;
				column.ArrangeWidth = cumulativeWidth;
				cumulativeOffset += cumulativeWidth;
			}
		}

		/// <summary>
		/// Measures the widths of the columns.
		/// </summary>
		/// <param name="availableWidth">The width available.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal void MeasureWidths(double availableWidth) {

			if ((availableWidth == this.cachedTotalWidth) && (!Double.IsInfinity(availableWidth)))
				return;

			// Cache the total
			this.cachedTotalWidth = availableWidth;

			// If this is an infinite available width, measure each column independently
			if (Double.IsPositiveInfinity(availableWidth)) {
				foreach (TreeListViewColumn column in this) {
					column.IsMeasureAvailableWidthSet = true;
					if (column.Width.IsAbsolute)
						column.MeasureAvailableWidth = column.Width.Value;
					else
						column.MeasureAvailableWidth = Double.PositiveInfinity;
				}
				return;
			}

			// Store values pertinent to the star column widths calculation
			double remainingStarWidth = availableWidth;
			double cumulativeStarWidth = 0;

			// Loop over the columns, resetting them and determining the width left for star columns
			foreach (TreeListViewColumn column in this) {

				// Reset properties
				column.ArrangeMinWidth = 0;
				column.IsMeasureAvailableWidthSet = false;

				GridLength width = column.Width;

				// Check for star width
				if (width.IsStar)
					cumulativeStarWidth += width.Value;
				else if (width.IsAbsolute)
					remainingStarWidth -= width.Value;
				else
					remainingStarWidth -= column.ArrangeMinWidth;

			}

			// Apply min/max constraint and continue proportioning the remaining star widths
			foreach (TreeListViewColumn column in this) {

				// Process star column
				if (column.Width.IsStar) {
					double starWidth = column.Width.Value * (cumulativeStarWidth == 0 ? 0 : Math.Max(0, remainingStarWidth) / cumulativeStarWidth);

					if (starWidth < column.MinWidth) {
						cumulativeStarWidth -= column.Width.Value;
						remainingStarWidth -= column.MinWidth;
						column.IsMeasureAvailableWidthSet = true;
						column.MeasureAvailableWidth = column.MinWidth;
					}
					else if (starWidth > column.MaxWidth) {
						cumulativeStarWidth -= column.Width.Value;
						remainingStarWidth -= column.MaxWidth;
						column.IsMeasureAvailableWidthSet = true;
						column.MeasureAvailableWidth = column.MaxWidth;
					}
				}
			}

			// Set the available widths of the remaining columns
			double starScale = (cumulativeStarWidth == 0 ? 0 : Math.Max(0, remainingStarWidth) / cumulativeStarWidth);
			foreach (TreeListViewColumn column in this) {
				if (!column.IsMeasureAvailableWidthSet) {
					column.IsMeasureAvailableWidthSet = true;
					if (column.Width.IsAbsolute)
						column.MeasureAvailableWidth = column.Width.Value;
					else if (column.Width.IsStar)
						column.MeasureAvailableWidth = column.Width.Value * starScale;
					else
						column.MeasureAvailableWidth = Double.PositiveInfinity;
				}
			}
		}

		/// <summary>
		/// Clears the items.
		/// </summary>
		/// <filterpriority>1</filterpriority>
		protected override void ClearItems() {
			foreach (TreeListViewColumn item in this) {
				item.ClearParentGrid();
				item.PropertyChanged -= new PropertyChangedEventHandler(this.OnItemPropertyChanged);
			}
			this.ClearItemCache();
			base.ClearItems();
		}

		/// <summary>
		/// Adds an item to the collection at a specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert.</param>
		/// <filterpriority>1</filterpriority>
		protected override void InsertItem(int index, TreeListViewColumn item) {
			if ((index < 0) || (index > this.Count))
				throw new ArgumentOutOfRangeException("index");
			if (item == null)
				throw new ArgumentNullException("item");
			else if (item.Index != -1)
				throw new InvalidOperationException("The new TreeListViewColumn must not already be bound to a grid.");

			// Perform the actual insertion
			this.BeginUpdate();
			try {
				this.ClearItemCache();
				base.InsertItem(index, item);
				for (int j = index; j < this.Count; j++) {
					TreeListViewColumn existingItem = this[j];
					if (existingItem != null)
						existingItem.Index = j;
				}
				item.PropertyChanged += new PropertyChangedEventHandler(this.OnItemPropertyChanged);
			}
			finally {
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Moves the item at the specified old index to the specified new index.
		/// </summary>
		/// <param name="oldIndex">The zero-based index that specifies the location of the item to be moved.</param>
		/// <param name="newIndex">The zero-based index that specifies the new location of the item.</param>
		/// <filterpriority>1</filterpriority>
		protected override void MoveItem(int oldIndex, int newIndex) {
			if ((oldIndex < 0) || (oldIndex > this.Count))
				throw new ArgumentOutOfRangeException("oldIndex");
			if ((newIndex < 0) || (newIndex > this.Count))
				throw new ArgumentOutOfRangeException("newIndex");

			// Nothing to do if same index values are specified
			if (oldIndex == newIndex)
				return;

			// Move the item
			base.MoveItem(oldIndex, newIndex);

			// Update the indexes
			for (int i = Math.Min(oldIndex, newIndex); i <= Math.Max(oldIndex, newIndex); i++) {
				TreeListViewColumn item = this[i];
				if (item != null)
					item.Index = i;
			}
		}

		/// <summary>
		/// Raises the <see cref="ItemPropertyChanged" /> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="PropertyChangedEventArgs" /> that contains the event data.</param>
		[SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.ClearItemCache();
			var eventHandler = this.onItemPropertyChanged;
			if (eventHandler != null)
				eventHandler(sender, e);
		}

		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <filterpriority>1</filterpriority>
		protected override void RemoveItem(int index) {
			if ((index < 0) || (index > this.Count))
				throw new ArgumentOutOfRangeException("index");
			TreeListViewColumn itemToRemove = this[index];

			if (itemToRemove != null) {
				itemToRemove.ClearParentGrid();
				itemToRemove.PropertyChanged -= new PropertyChangedEventHandler(this.OnItemPropertyChanged);
			}

			this.ClearItemCache();
			base.RemoveItem(index);

			for (int j = index; j < this.Count; j++) {
				TreeListViewColumn item = this[j];
				if (item != null)
					item.Index = j;
			}
		}

		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="item">The new value for the element at the specified index.</param>
		/// <filterpriority>1</filterpriority>
		protected override void SetItem(int index, TreeListViewColumn item) {
			if ((index < 0) || (index > this.Count))
				throw new ArgumentOutOfRangeException("index");
			if (item == null)
				throw new ArgumentNullException("item");

			TreeListViewColumn oldItem = this[index];

			if (oldItem != null) {
				oldItem.ClearParentGrid();
				oldItem.PropertyChanged -= new PropertyChangedEventHandler(this.OnItemPropertyChanged);
			}

			if (item.Index != -1)
				throw new InvalidOperationException("The new TreeListViewColumn must not already be bound to a grid.");

			this.ClearItemCache();
			base.SetItem(index, item);
			item.Index = index;
			item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
		}
	}
}
