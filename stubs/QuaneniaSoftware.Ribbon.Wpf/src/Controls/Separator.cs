// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: the
// separator between ribbon controls, a plain WPF separator.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A separator between ribbon controls.</summary>
	public class Separator : System.Windows.Controls.Separator {

		/// <summary>Text of a labelled separator; a plain separator shows none.</summary>
		public string Label { get; set; }
	}
}
