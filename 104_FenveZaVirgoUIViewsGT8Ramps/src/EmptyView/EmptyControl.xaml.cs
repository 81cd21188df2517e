/*
 * Code-behind for a user control with no logic of its own, which loads its XAML and binds to
 * itself.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.EmptyView
{
    /// <summary>
    /// Interaction logic for EmptyControl.xaml
    /// </summary>
    public partial class EmptyControl : UserControl
    {
        public EmptyControl()
        {
            InitializeComponent();

            DataContext = this;
        }
    }
}
