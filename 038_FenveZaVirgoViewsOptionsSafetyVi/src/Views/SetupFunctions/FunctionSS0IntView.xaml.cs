/*
 * Code-behind for a WPF user control whose constructor only loads its XAML.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSS0IntView.xaml
    /// </summary>
    public partial class FunctionSs0IntView : UserControl
    {
        public FunctionSs0IntView()
        {
            // The view's elements exist only after this call, so any setup that touches them must
            // follow it.
            this.InitializeComponent();
        }
    }
}
