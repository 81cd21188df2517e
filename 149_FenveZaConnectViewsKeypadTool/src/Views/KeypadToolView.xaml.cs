using System.Windows.Controls;

namespace FenveZa.Connect.Views.KeypadTool.Views
{
    /// <summary>
    /// Interaction logic for KeypadToolView.xaml: the keypads found on the drive, the selected keypad's language
    /// slots, and the language, programming, erase and firmware commands of KeypadToolViewModel.
    /// </summary>
    public partial class KeypadToolView : UserControl
    {
        public KeypadToolView()
        {
            InitializeComponent();
        }
    }
}
