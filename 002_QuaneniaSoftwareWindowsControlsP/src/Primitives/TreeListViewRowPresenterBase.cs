using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>Represents a base class for <see cref="TreeListView"/> row presenter elements.</summary>
	[DesignTimeVisible(false)]
	public abstract class TreeListViewRowPresenterBase : Panel {

		private static readonly DependencyPropertyKey CanResizePropertyKey = DependencyProperty.RegisterReadOnly("CanResize", typeof(bool), typeof(TreeListViewRowPresenterBase), new FrameworkPropertyMetadata(true));
		
		/// <summary>Identifies the <see cref="CanResize"/> dependency property.</summary>
		public static readonly DependencyProperty CanResizeProperty = CanResizePropertyKey.DependencyProperty;
		
		/// <summary>Identifies the <see cref="Column"/> dependency property.</summary>
		public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(TreeListViewRowPresenterBase), new FrameworkPropertyMetadata(0));
		
		/// <summary>Identifies the <see cref="Columns"/> dependency property.</summary>
		public static readonly DependencyProperty ColumnsProperty = TreeListView.ColumnsProperty.AddOwner(typeof(TreeListViewRowPresenterBase), new FrameworkPropertyMetadata(null, OnColumnsChanged));
		
		/// <summary>Identifies the <see cref="SplitterStyle"/> dependency property.</summary>
		public static readonly DependencyProperty SplitterStyleProperty = TreeListView.SplitterStyleProperty.AddOwner(typeof(TreeListViewRowPresenterBase));
		
		/// <summary>Called when a column item's property has been set.</summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
		void OnColumnsItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (Columns == null)
				return;
			TreeListViewColumn treeListViewColumn = sender as TreeListViewColumn;

			if ((treeListViewColumn != null) && (treeListViewColumn.AffectsMeasure(e.PropertyName))) {
				InvalidateMeasure();
				return;
			}
			if (!TreeListViewColumn.AffectsChildren(e.PropertyName))
				return;
			UpdateChildren();
		}
		
		/// <summary>Called when the columns reference has been changed.</summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TreeListViewRowPresenterBase treeListViewRowPresenterBase = d as TreeListViewRowPresenterBase;

			if (treeListViewRowPresenterBase == null)
				return;
			TreeListViewColumnCollection oldValue = e.OldValue as TreeListViewColumnCollection;

			if (oldValue != null)
				oldValue.ItemPropertyChanged -= treeListViewRowPresenterBase.OnColumnsItemPropertyChanged;
			TreeListViewColumnCollection newValue = e.NewValue as TreeListViewColumnCollection;

			if (newValue != null)
				newValue.ItemPropertyChanged += treeListViewRowPresenterBase.OnColumnsItemPropertyChanged;
			treeListViewRowPresenterBase.UpdateChildren();
		}

		/// <summary>Arranges the content of the <see cref="TreeListViewRowPresenterBase"/>. </summary>
		/// <param name="finalSize">The size that this element should use to arrange its child elements.</param>
		/// <returns>The size that this element should use to arrange its child elements.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			TreeListViewColumnCollection columns = Columns;
			
			if ((columns != null) && (columns.Count > 0)) {
				columns.CalculateArrangeWidths(finalSize.Width);

				foreach (UIElement uie in Children) {
					TreeListViewColumn treeListViewColumn = columns[MathHelper.Range(GetColumn(uie), 0, columns.Count)];
					
					uie.Arrange(new Rect(treeListViewColumn.ArrangeOffset, 0, treeListViewColumn.ArrangeWidth, finalSize.Height));
				}
				return finalSize;
			}
			Rect rect = new Rect(finalSize);

			foreach (UIElement uie in Children) {
				uie.Arrange(rect);
			}
			return finalSize;
		}

		/// <summary>Updates the child elements.</summary>
		protected abstract void UpdateChildren();

		/// <summary>Gets or sets whether columns can be resized.</summary>
		/// <value>A Boolean value indicating whether columns can be resized.</value>
		public bool CanResize {
			get { return (bool)GetValue(CanResizeProperty); }
			private set { SetValue(CanResizePropertyKey, value); }
		}
		
		/// <summary>Returns the value of the <see cref="ColumnProperty"/> attached property for a given dependency object.</summary>
		/// <param name="obj">The dependency object from which the property value is read.</param>
		/// <returns>The <see cref="ColumnProperty"/> property value of the specified object.</returns>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static int GetColumn(DependencyObject obj) {
			if (obj == null)
				throw new ArgumentNullException("obj");
			return (int)obj.GetValue(ColumnProperty);
		}
		
		/// <summary>Sets the value of the <see cref="ColumnProperty"/> attached property for a given dependency object.</summary>
		/// <param name="obj">The dependency object to which the attached property is written.</param>
		/// <param name="value">The value to set.</param>
		public static void SetColumn(DependencyObject obj, int value) {
			if (obj == null)
				throw new ArgumentNullException("obj");
			obj.SetValue(ColumnProperty, value);
		}

		/// <summary>Gets or sets the columns.</summary>
		/// <value>The columns.</value>
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public TreeListViewColumnCollection Columns {
			get { return (TreeListViewColumnCollection)GetValue(ColumnsProperty); }
			set { SetValue(ColumnsProperty, value); }
		}
		
		/// <summary>Measures the child elements of a <see cref="TreeListViewRowPresenterBase"/> in anticipation of arranging them during the <see cref="ArrangeOverride"/> pass.</summary>
		/// <param name="availableSize">A size to constrain the child elements relative to.</param>
		/// <returns>The desired size of the <see cref="TreeListViewRowPresenterBase"/>.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			TreeListViewColumnCollection columns = Columns;
			Size size = new Size();

			if ((columns == null) || (columns.Count == 0)) {
				foreach (UIElement uie in Children) {
					uie.Measure(availableSize);
					size.Width  = Math.Max(size.Width,  uie.DesiredSize.Width);
					size.Height = Math.Max(size.Height, uie.DesiredSize.Height);
				}
				return size;
			}
			bool isInfiniteWidth = double.IsInfinity(availableSize.Width);

			CanResize = !isInfiniteWidth;
			columns.MeasureWidths(availableSize.Width);
			foreach (UIElement uie in Children) {
				TreeListViewColumn treeListViewColumn = columns[MathHelper.Range(GetColumn(uie), 0, columns.Count)];

				uie.Measure(new Size(MathHelper.Range(treeListViewColumn.MeasureAvailableWidth, treeListViewColumn.MinWidth, treeListViewColumn.MaxWidth), availableSize.Height));
				size.Height = Math.Max(size.Height, uie.DesiredSize.Height);
				if (isInfiniteWidth) {
					TreeListViewCell cell = uie as TreeListViewCell;

					if (cell != null) {
						if (cell.PreviousDesiredSize != null) {
							if ((treeListViewColumn.ArrangeMinWidth == cell.PreviousDesiredSize.Value.Width) && (uie.DesiredSize.Width < cell.PreviousDesiredSize.Value.Width)) {
								treeListViewColumn.ArrangeMinWidth = 0;
								treeListViewColumn.ArrangeWidth = 0;
							}
						}
						cell.PreviousDesiredSize = new Size?(uie.DesiredSize);
					}
				}
				treeListViewColumn.ArrangeMinWidth = Math.Max(treeListViewColumn.ArrangeMinWidth, MathHelper.Range(uie.DesiredSize.Width, treeListViewColumn.MinWidth, treeListViewColumn.MaxWidth));
			}
			foreach (TreeListViewColumn treeListViewColumn in Columns) {
				size.Width += treeListViewColumn.ArrangeMinWidth;
			}
			return size;
		}

		/// <summary>Gets or sets the style applied to <see cref="TreeListViewSplitter"/> elements.</summary>
		/// <value>The style applied to <see cref="TreeListViewSplitter"/> elements.</value>
		public Style SplitterStyle {
			get { return (Style)GetValue(SplitterStyleProperty); }
			set { SetValue(SplitterStyleProperty, value); }
		}

		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static TreeListViewRowPresenterBase() {
			FocusableProperty.OverrideMetadata(typeof(TreeListViewRowPresenterBase), new FrameworkPropertyMetadata(false));
		}
	}
}
