/*
 * A WPF user control whose visual content is defined in its XAML markup.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SIApplicationsViews.Views
{
    public partial class OptionStatusView : UserControl
    {
        public OptionStatusView()
        {
            // Loads the XAML-defined element tree into this control.
            this.InitializeComponent();
        }
    }
}
