// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon combo
// box, a plain WPF combo box.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A ribbon combo box.</summary>
	public class ComboBox : System.Windows.Controls.ComboBox {
	}
}
