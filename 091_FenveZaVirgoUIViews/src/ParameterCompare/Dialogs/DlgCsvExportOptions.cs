/*
 * Code-behind for a CSV export options dialog. It exposes four bool options and makes itself the
 * DataContext so that the XAML can bind to them. IncludeHeader starts true and the others start
 * false. The OK handler sets DialogResult so the caller can read the options after ShowDialog.
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Dialogs
{
    /// <summary>
    /// Interaction logic for DlgCsvExportOptions.xaml
    /// </summary>
    public partial class DlgCsvExportOptions
    {
        public bool IncludeHeader { get; set; }
        public bool IncludeUnits { get; set; }
        public bool IncludeSize { get; set; }
        public bool RawValues { get; set; }

        public DlgCsvExportOptions()
        {
            InitializeComponent();
            // Set before DataContext is assigned, so the first binding pass reads true; the
            // properties raise no change notifications.
            IncludeHeader = true;
            DataContext = this;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modally shown window closes it and makes ShowDialog return
            // true.
            DialogResult = true;
        }
    }
}
