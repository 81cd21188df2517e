using System.Windows;
using System.Windows.Controls;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.Options.OptionViewCommon.Views
{
    /// <summary>
    /// Interaction logic for HomepageView.xaml
    /// </summary>
    public partial class HomepageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HomepageView" /> class.
        /// </summary>
        public HomepageView()
        {
            this.InitializeComponent();
        }


        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            if(sender is Control control)
            {
                // Any other tooltip type, or no tooltip, is left untouched.
                if (control.ToolTip is ViewToolTip toolTip)
                {
                    // Loaded can fire again when the button re-enters the visual tree; reassigning
                    // the same sender leaves Tag unchanged.
                    toolTip.Tag = sender;
                }
            }
        }
    }
}
