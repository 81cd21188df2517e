/*
 * Code-behind that only loads the detector view's XAML content.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Views
{
    public partial class DetectorView
    {
        public DetectorView()
        {
            InitializeComponent();
        }
    }
}
