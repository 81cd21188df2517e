/*
 * Code-behind for the threshold detector main view; its constructor only loads the XAML markup,
 * with no extra logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Views
{
    /// <summary>
    /// Interaction logic for ThresholdDetectorMainView.xaml
    /// </summary>
    public partial class ThresholdDetectorMainView
    {
        public ThresholdDetectorMainView()
        {
            InitializeComponent();
        }
    }
}
