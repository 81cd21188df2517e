using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    /// <summary>
    /// Interaction logic for SetupMainView.xaml
    /// </summary>
    public partial class SetupMainView : UserControl
    {
        /// <summary>
        /// The tabs and the selected tab come entirely from the bound Items and SelectedItemTab.
        /// </summary>
        public SetupMainView()
        {
            InitializeComponent();
        }
    }
}
