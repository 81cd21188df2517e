/*
 * Code-behind for a plain UserControl; the constructor loads the XAML and adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.FeedbackSetup.Views
{
    public partial class PositionInterfaceView : UserControl
    {
        public PositionInterfaceView()
        {
            InitializeComponent();
        }
    }
}
