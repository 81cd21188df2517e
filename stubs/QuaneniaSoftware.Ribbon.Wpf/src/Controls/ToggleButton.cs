// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon toggle
// button, shown as a plain WPF toggle button with its label; a click toggles IsChecked.
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A ribbon button that stays pressed while checked.</summary>
	public class ToggleButton : Primitives.ButtonBase {

		public ToggleButton() {
			Template = CreateTemplate(typeof(System.Windows.Controls.Primitives.ToggleButton));
		}

		public ImageSource ImageSourceLarge { get; set; }
	}
}
