using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using FenveZa.Web;

namespace FenveZa.Virgo.Project.ProjectLandingView.Views
{
    ///<summary>
    ///Interaction logic for WebLinksSectionView.xaml
    ///</summary>
    public partial class WebLinksSectionView : UserControl
    {
        public WebLinksSectionView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles the request navigate event from the hyper link.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link is opened through the shared launcher instead of letting WPF navigate
            // inside the control.
            WebUriLauncher.Launch(e.Uri.AbsoluteUri);
            // Marking the event handled stops the hosting frame or window from also trying to
            // navigate to the same address.
            e.Handled = true;
        }
    }
}
