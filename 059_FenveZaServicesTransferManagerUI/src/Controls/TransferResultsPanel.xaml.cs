/*
 * Hosts a bindable list of transfer results in a WPF user control whose layout comes from the
 * paired XAML markup.
 */
using FenveZa.Transfers;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Services.TransferManager.UI.Controls
{
    /// <summary>
    /// Interaction logic for TransferResultsPanel.xaml
    /// </summary>
    public partial class TransferResultsPanel : UserControl
    {
        /// <summary>
        /// Registered without metadata, so Results stays null until it is set or bound.
        /// </summary>
        public static DependencyProperty ResultsDp = DependencyProperty.Register("Results", typeof(TransferResultItemList), typeof(TransferResultsPanel));

        public TransferResultItemList Results
        {
            get { return (TransferResultItemList)GetValue(ResultsDp); }
            set { SetValue(ResultsDp, value); }
        }

        public TransferResultsPanel()
        {
            InitializeComponent();
        }
    }
}
