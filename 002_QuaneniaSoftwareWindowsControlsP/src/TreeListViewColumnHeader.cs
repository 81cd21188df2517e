using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>Represents the header of a <see cref="TreeListViewColumn"/>.</summary>
	[DesignTimeVisible(false)]
	public class TreeListViewColumnHeader : ContentControl {

		/// <summary>Identifies the <see cref="IsMouseOverSplitter"/> dependency property.</summary>
		public static readonly DependencyProperty IsMouseOverSplitterProperty = DependencyProperty.Register("IsMouseOverSplitter", typeof(bool), typeof(TreeListViewColumnHeader), new FrameworkPropertyMetadata(false));

		static TreeListViewColumnHeader() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewColumnHeader), new FrameworkPropertyMetadata(typeof(TreeListViewColumnHeader)));
		}

		/// <summary>Gets or sets whether the mouse is over the splitter beside the header.</summary>
		public bool IsMouseOverSplitter {
			get { return (bool)this.GetValue(IsMouseOverSplitterProperty); }
			set { this.SetValue(IsMouseOverSplitterProperty, value); }
		}
	}
}
