using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents a cell of a <see cref="TreeListView"/> row; the cell of the first column shows the expander and is indented.
	/// </summary>
	[DesignTimeVisible(false)]
	public class TreeListViewCell : ContentControl {

		/// <summary>Identifies the <see cref="IndentationIncrement"/> dependency property.</summary>
		public static readonly DependencyProperty IndentationIncrementProperty = TreeListView.IndentationIncrementProperty.AddOwner(typeof(TreeListViewCell));

		/// <summary>Identifies the <see cref="IsExpanderVisible"/> dependency property.</summary>
		public static readonly DependencyProperty IsExpanderVisibleProperty = DependencyProperty.Register("IsExpanderVisible", typeof(bool), typeof(TreeListViewCell), new FrameworkPropertyMetadata(false));

		static TreeListViewCell() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewCell), new FrameworkPropertyMetadata(typeof(TreeListViewCell)));
		}

		/// <summary>Gets or sets the amount of indentation for each hierarchical level.</summary>
		public double IndentationIncrement {
			get { return (double)this.GetValue(IndentationIncrementProperty); }
			set { this.SetValue(IndentationIncrementProperty, value); }
		}

		/// <summary>Gets or sets whether the cell shows the row's expander.</summary>
		public bool IsExpanderVisible {
			get { return (bool)this.GetValue(IsExpanderVisibleProperty); }
			set { this.SetValue(IsExpanderVisibleProperty, value); }
		}

		/// <summary>Gets or sets the size the cell wanted when it was last measured with an infinite width.</summary>
		internal Size? PreviousDesiredSize { get; set; }
	}
}
