/*
 * Code-behind for a motor selector view built on DriveConfigurationControl; the constructor only
 * loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.DeviceSelectionControls;

namespace FenveZa.MotorSetup.Views
{
    /// <summary>
    /// Interaction logic for MotorSelector.xaml
    /// </summary>
    public partial class MotorSelector : DriveConfigurationControl
    {
        public MotorSelector()
        {
            InitializeComponent();
        }
    }
}
