using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.Views
{
    /// <summary>
    /// Shows the option module of one slot of the file (its DataContext is an OptionPropertyViewModel).
    /// </summary>
    public partial class OptionPropertyView : UserControl
    {
        public OptionPropertyView()
        {
            InitializeComponent();
        }
    }
}
