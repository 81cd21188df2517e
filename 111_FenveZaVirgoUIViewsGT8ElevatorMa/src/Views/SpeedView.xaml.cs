/*
 * Code-behind for the speed view that only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Views
{
    public partial class SpeedView : UserControl
    {
        public SpeedView()
        {
            InitializeComponent();
        }
    }
}
