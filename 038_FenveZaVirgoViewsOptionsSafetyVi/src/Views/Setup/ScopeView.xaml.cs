using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    /// <summary>
    /// Interaction logic for ScopeView.xaml
    /// </summary>
    public partial class ScopeView : UserControl
    {
        /// <summary>
        /// Both parameter lists bind to collections on the DataContext, so this view holds no
        /// logic.
        /// </summary>
        public ScopeView()
        {
            InitializeComponent();
        }
    }
}
