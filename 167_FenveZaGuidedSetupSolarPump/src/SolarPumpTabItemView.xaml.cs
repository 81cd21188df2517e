/*
 * Tab item view whose code only loads its XAML layout; it holds no logic of its own.
 */
using System.Windows.Controls;

namespace FenveZa.GuidedSetup.SolarPump
{
    /// <summary>
    /// Interaction logic for SolarPumpTabItemView.xaml
    /// </summary>
    public partial class SolarPumpTabItemView : UserControl
    {
        public SolarPumpTabItemView()
        {
            InitializeComponent();
        }
    }
}
