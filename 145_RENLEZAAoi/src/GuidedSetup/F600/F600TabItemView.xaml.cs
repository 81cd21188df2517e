/*
 * Code-behind for a tab item control; its constructor only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace RENLEZA.Aoi.GuidedSetup.F600
{
    public partial class F600TabItemView : UserControl
    {
        public F600TabItemView()
        {
            InitializeComponent();
        }
    }
}
