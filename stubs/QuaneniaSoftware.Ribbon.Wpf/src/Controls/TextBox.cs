// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon text
// box, a plain WPF text box.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A ribbon text box.</summary>
	public class TextBox : System.Windows.Controls.TextBox {
	}
}
