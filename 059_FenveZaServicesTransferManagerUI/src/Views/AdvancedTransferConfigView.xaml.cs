/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML, loaded by the
 * constructor.
 */
using System.Windows.Controls;

namespace FenveZa.Services.TransferManager.UI.Views
{
    /// <summary>
    /// Interaction logic for AdvancedTransferConfigView.xaml
    /// </summary>
    public partial class AdvancedTransferConfigView : UserControl
    {
        public AdvancedTransferConfigView()
        {
            InitializeComponent();
        }
    }
}
