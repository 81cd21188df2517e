/*
 * Code-behind with no logic of its own; the constructor only builds the control's content as laid
 * out in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Setup
{
    /// <summary>
    /// Interaction logic for NetworkView.xaml
    /// </summary>
    public partial class NetworkView : UserControl
    {
        public NetworkView()
        {
            InitializeComponent();
        }
    }
}
