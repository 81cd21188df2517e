using System.Windows;

namespace FenveZa.Core.Splash
{
    /// <summary>
    /// The splash window the host shows while the shell starts; it shows the values of its
    /// <see cref="SplashViewModel"/>.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen(SplashViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
