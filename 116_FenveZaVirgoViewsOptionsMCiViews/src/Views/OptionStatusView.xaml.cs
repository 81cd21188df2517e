/*
 * Code-behind for the option status view; the constructor only loads its XAML markup.
 */
using System.Windows;

namespace FenveZa.Virgo.Views.Options.MCiViews.Views
{
    public partial class OptionStatusView
    {
        public OptionStatusView()
        {
            this.InitializeComponent();
        }
    }
}
