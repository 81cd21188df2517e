/*
 * Code-behind for the main elevator machine view; it only loads the control's XAML layout and has
 * no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Views
{
    public partial class MachineMainView : UserControl
    {
        public MachineMainView()
        {
            InitializeComponent();
        }
    }
}
