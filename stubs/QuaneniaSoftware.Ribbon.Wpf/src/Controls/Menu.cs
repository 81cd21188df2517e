// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: the menu a ribbon
// split button drops down, and a ribbon button with a large image.
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A drop-down menu of ribbon controls.</summary>
	public class Menu : ItemsControl {
	}

	/// <summary>A ribbon button.</summary>
	public class Button : Primitives.ButtonBase {

		public ImageSource ImageSourceLarge { get; set; }
	}
}
