/*
 * Code-behind that only loads the option status view's XAML.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.MCi210Views.Views
{
    public partial class OptionStatusView : UserControl
    {
        public OptionStatusView()
        {
            InitializeComponent();
        }
    }
}
