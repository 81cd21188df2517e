// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: the menu a ribbon
// split button drops down, and a ribbon button with a large image (shown as a plain WPF button with its label).
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A drop-down menu of ribbon controls.</summary>
	public class Menu : ItemsControl {
	}

	/// <summary>A ribbon button.</summary>
	public class Button : Primitives.ButtonBase {

		public Button() {
			Template = CreateTemplate(typeof(System.Windows.Controls.Button));
		}

		public ImageSource ImageSourceLarge { get; set; }
	}
}
