using System.Windows;
using System.Windows.Controls;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.Views
{
    /// <summary>
    /// Interaction logic for HomepageView.xaml
    /// </summary>
    public partial class HomepageView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HomepageView"/> class.
        /// </summary>
        public HomepageView()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Required to intercept the Loaded event for the buttons so we can bind the view to it
        /// </summary>
        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            // Buttons without a Control sender or a ViewToolTip are left alone, so only tooltips
            // of that type get the button as their Tag.
            var frameworkElement = sender as Control;
            // The tooltip keeps a reference to the button that hosts it, which lets the tooltip
            // reach the button's data once it is shown.
            if (frameworkElement != null && frameworkElement.ToolTip is ViewToolTip)
            {
                (frameworkElement.ToolTip as ViewToolTip).Tag = sender;
            }
        }
    }
}
