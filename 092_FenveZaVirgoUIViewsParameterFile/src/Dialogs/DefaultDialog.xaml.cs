using System.Windows;
using FenveZa.Devices;
using FenveZa.Services.Devices.Parameters;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.Dialogs
{
    /// <summary>
    /// Asks for the region and the scope the file's values are defaulted to.
    /// </summary>
    public partial class DefaultDialog : Window
    {
        public DefaultDialog(IExtendedParameterFile parameterFile)
        {
            InitializeComponent();

            RegionBox.ItemsSource = parameterFile?.ParameterManager?.Device?.Regions;
            RegionBox.SelectedItem = parameterFile?.Region;
        }

        /// <summary>
        /// Gets the region chosen (the file's own region unless changed).
        /// </summary>
        public IRegion Region => RegionBox.SelectedItem as IRegion;

        /// <summary>
        /// Gets the scope: the whole file, or without the option modules.
        /// </summary>
        public DefaultScope DefaultScope => OptionsBox.IsChecked == true ? DefaultScope.All : DefaultScope.ExceptOptions;

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
