using System.Windows.Controls;

namespace FenveZa.DeviceSelectionControls
{
    /// <summary>
    /// Base of the motor and feedback selector controls: a control on part of a drive's configuration whose data
    /// context is the page's database control view model.
    /// </summary>
    public class DriveConfigurationControl : UserControl
    {
    }
}
