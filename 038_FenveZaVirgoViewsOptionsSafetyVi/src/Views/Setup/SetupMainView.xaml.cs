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
        /// The tabs show the setup pages of the bound view model, the selected one bound to its SelectedTab.
        /// </summary>
        public SetupMainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The scope selectors are set up on the Scope page, which the "Setup Scope Selector" button opens.
        /// </summary>
        private void OnSetUpScopeSelector(object sender, RoutedEventArgs e)
        {
            ScopeTab.IsSelected = true;
        }
    }
}
