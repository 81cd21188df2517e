/*
 * WPF user control whose constructor only builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.Views.PlcCm
{
    /// <summary>
    /// Interaction logic for BeltAndPulleyPageView.xaml
    /// </summary>
    public partial class BeltAndPulleyPageView : UserControl
    {
        public BeltAndPulleyPageView()
        {
            // Must run before any XAML-named element is used.
            this.InitializeComponent();
        }
    }
}
