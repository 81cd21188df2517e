/*
 * WPF user control code-behind whose constructor only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.CustomizeControls
{
    public partial class ImageContentControl : UserControl
    {
        public ImageContentControl() => InitializeComponent();
    }
}
