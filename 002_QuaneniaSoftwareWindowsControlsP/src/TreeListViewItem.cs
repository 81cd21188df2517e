using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents a row of a <see cref="TreeListView"/>, which holds its child rows; the columns, indentation and splitter
	/// style are passed down from the tree list view to every row.
	/// </summary>
	[DesignTimeVisible(false)]
	public class TreeListViewItem : TreeViewItem {

		/// <summary>Identifies the <see cref="Columns"/> dependency property.</summary>
		public static readonly DependencyProperty ColumnsProperty = TreeListView.ColumnsProperty.AddOwner(typeof(TreeListViewItem), new FrameworkPropertyMetadata(null));

		/// <summary>Identifies the <see cref="IndentationIncrement"/> dependency property.</summary>
		public static readonly DependencyProperty IndentationIncrementProperty = TreeListView.IndentationIncrementProperty.AddOwner(typeof(TreeListViewItem));

		/// <summary>Identifies the <see cref="SplitterStyle"/> dependency property.</summary>
		public static readonly DependencyProperty SplitterStyleProperty = TreeListView.SplitterStyleProperty.AddOwner(typeof(TreeListViewItem));

		static TreeListViewItem() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewItem), new FrameworkPropertyMetadata(typeof(TreeListViewItem)));
		}

		/// <summary>Undoes the effects of <see cref="PrepareContainerForItemOverride"/>.</summary>
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			TreeListViewItem container = element as TreeListViewItem;
			if (container != null) {
				container.ClearValue(ColumnsProperty);
				container.ClearValue(IndentationIncrementProperty);
				container.ClearValue(SplitterStyleProperty);
			}
			base.ClearContainerForItemOverride(element, item);
		}

		/// <summary>Gets or sets the columns.</summary>
		public TreeListViewColumnCollection Columns {
			get { return (TreeListViewColumnCollection)this.GetValue(ColumnsProperty); }
			set { this.SetValue(ColumnsProperty, value); }
		}

		/// <summary>Creates the element that is used to display a child item.</summary>
		protected override DependencyObject GetContainerForItemOverride() {
			return new TreeListViewItem();
		}

		/// <summary>Gets or sets the amount of indentation for each hierarchical level.</summary>
		public double IndentationIncrement {
			get { return (double)this.GetValue(IndentationIncrementProperty); }
			set { this.SetValue(IndentationIncrementProperty, value); }
		}

		/// <summary>Returns whether <paramref name="item"/> is its own container.</summary>
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is TreeListViewItem;
		}

		/// <summary>Binds the child row's columns, indentation and splitter style to this row's.</summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			TreeListViewItem container = element as TreeListViewItem;
			if (container != null) {
				container.SetBinding(ColumnsProperty, new Binding("Columns") { Source = this });
				container.SetBinding(IndentationIncrementProperty, new Binding("IndentationIncrement") { Source = this });
				container.SetBinding(SplitterStyleProperty, new Binding("SplitterStyle") { Source = this });
			}
			base.PrepareContainerForItemOverride(element, item);
		}

		/// <summary>Gets or sets the style applied to the splitters.</summary>
		public Style SplitterStyle {
			get { return (Style)this.GetValue(SplitterStyleProperty); }
			set { this.SetValue(SplitterStyleProperty, value); }
		}
	}
}
