/*
 * Code-behind for a WPF user control, which the constructor builds by loading its XAML layout.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSS1View.xaml
    /// </summary>
    public partial class FunctionSs1View : UserControl
    {
        public FunctionSs1View()
        {
            // Named elements stay null until this runs, so any code that needs them must come
            // after this line.
            this.InitializeComponent();
        }
    }
}
