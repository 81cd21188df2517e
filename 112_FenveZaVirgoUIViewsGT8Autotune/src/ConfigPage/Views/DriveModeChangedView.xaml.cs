using System.Windows;
using System.Windows.Controls;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Views
{
    /// <summary>
    /// Interaction logic for DriveModeChangedView.xaml
    /// </summary>
    public partial class DriveModeChangedView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveModeChangedView" /> class
        /// </summary>
        public DriveModeChangedView()
        {
            // Loads the XAML markup. This view has no other code-behind logic.
            InitializeComponent();
        }
    }
}
