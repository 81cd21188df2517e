using System.Windows;
using System.Windows.Input;
using FenveZa.Devices;
using FenveZa.Virgo.Drive.UniM.UI.ModeChange;

namespace FenveZa.Virgo.Drive.UniM.UI
{
    /// <summary>
    /// Dialog that changes a drive's mode (and region): it shows <see cref="ModeChangeViewModel"/>; its result is true
    /// once the device took the new mode.
    /// </summary>
    public partial class ModeChangeDialog : Window
    {
        private readonly ModeChangeViewModel _viewModel;
        private ResourceDictionary _modeResourceDictionary;

        public ModeChangeDialog(IDevice device)
        {
            InitializeComponent();
            DataContext = _viewModel = new ModeChangeViewModel(device);
        }

        /// <summary>
        /// The resources that describe the modes (the mode item template); merged into the dialog's own.
        /// </summary>
        public ResourceDictionary ModeResourceDictionary
        {
            get => _modeResourceDictionary;
            set
            {
                if (_modeResourceDictionary != null)
                {
                    Resources.MergedDictionaries.Remove(_modeResourceDictionary);
                }

                _modeResourceDictionary = value;
                if (value != null)
                {
                    Resources.MergedDictionaries.Add(value);
                }
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                DialogResult = _viewModel.Apply();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
