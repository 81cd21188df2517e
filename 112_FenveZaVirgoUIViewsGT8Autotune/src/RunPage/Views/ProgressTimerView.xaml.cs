/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Views
{
    public partial class ProgressTimerView : UserControl
    {
        public ProgressTimerView()
        {
            InitializeComponent();
        }
    }
}
