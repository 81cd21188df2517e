/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to load the
 * content its markup defines.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for DriveOnlineMessage.xaml
    /// </summary>
    public partial class DriveOnlineMessage : UserControl
    {
       public DriveOnlineMessage()
        {
            InitializeComponent();
        }

    }
}
