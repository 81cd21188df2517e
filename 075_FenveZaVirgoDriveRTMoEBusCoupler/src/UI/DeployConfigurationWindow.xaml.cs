/*
 * Code-behind for the deploy dialog. Each new window is owned by the application's main window and
 * gets a fresh view model.
 */
using System.Windows;

namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.UI
{
    using QuaneniaSoftware.Windows.Controls.Ribbon;

    public partial class DeployConfigurationWindow : RibbonWindow
    {
        public DeployConfigurationWindow()
        {
            InitializeComponent();

            Owner = Application.Current.MainWindow;
            DataContext = new DeployConfigurationWindowViewModel();
        }
    }
}
