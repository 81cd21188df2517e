/*
 * Code-behind that adds no behaviour; its constructor only builds the control's content from its
 * XAML markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSdmView.xaml
    /// </summary>
    public partial class FunctionSdmView : UserControl
    {
        public FunctionSdmView()
        {
            InitializeComponent();
        }
    }
}
