// Stand-in for the vendor's editors library (QuaneniaSoftware.Editors.Wpf), which cannot be had:
// the masked text box, shown here as a plain text box.
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Editors
{
	/// <summary>A text box whose input follows a mask.</summary>
	public class MaskedTextBox : TextBox
	{
	}
}
