/*
 * Code-behind for a WPF user control; its constructor only loads the layout declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Views
{
    public partial class ParameterSaverView : UserControl
    {
        public ParameterSaverView()
        {
            InitializeComponent();
        }
    }
}
