using System.Windows.Controls;

namespace FenveZa.Virgo.Common.DriveControls.ViewModels
{
    /// <summary>
    /// The parameter picker's search box; its template (in ParameterPicker.xaml) holds the menu
    /// popup that the picker opens.
    /// </summary>
    public class SearchTextBox : TextBox
    {
    }
}
