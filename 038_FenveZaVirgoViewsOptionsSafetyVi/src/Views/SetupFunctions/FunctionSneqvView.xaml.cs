/*
 * Code-behind with no logic of its own; the constructor only loads the control's content from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSneqvView.xaml
    /// </summary>
    public partial class FunctionSneqvView : UserControl
    {
        public FunctionSneqvView()
        {
            InitializeComponent();
        }
    }
}
