/*
 * Code-behind for a WPF user control whose constructor does nothing beyond loading its
 * XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ResultsPage.Views
{
    public partial class ChangedDataView : UserControl
    {
        public ChangedDataView()
        {
            InitializeComponent();
        }
    }
}
