// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon check
// box, shown as a plain WPF check box with its label; a click toggles IsChecked.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A ribbon check box.</summary>
	public class CheckBox : Primitives.ButtonBase {

		public CheckBox() {
			Template = CreateTemplate(typeof(System.Windows.Controls.CheckBox));
		}
	}
}
