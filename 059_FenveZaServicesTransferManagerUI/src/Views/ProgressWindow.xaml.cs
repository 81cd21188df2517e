using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FenveZa.Services.TransferManager.UI.Views
{
    /// <summary>
    /// A file copy's progress: a text, the percentage while the copy runs, and Close once it is complete. Its properties
    /// are set from the comms events, which WPF's bindings take from any thread.
    /// </summary>
    public partial class ProgressWindow : Window, INotifyPropertyChanged
    {
        private string _infoText;
        private int _progress;
        private bool _copyVisible = true;
        private bool _completeVisible;

        public ProgressWindow()
        {
            InitializeComponent();
            Owner = Application.Current?.MainWindow;
            DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string InfoText
        {
            get => _infoText;
            set => Set(ref _infoText, value);
        }

        public int Progress
        {
            get => _progress;
            set => Set(ref _progress, value);
        }

        /// <summary>
        /// True while the copy runs: the progress bar shows.
        /// </summary>
        public bool CopyVisible
        {
            get => _copyVisible;
            set => Set(ref _copyVisible, value);
        }

        /// <summary>
        /// True once the copy is complete: the Close button shows.
        /// </summary>
        public bool CompleteVisible
        {
            get => _completeVisible;
            set => Set(ref _completeVisible, value);
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
