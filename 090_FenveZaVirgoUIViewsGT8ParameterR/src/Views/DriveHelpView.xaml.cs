/*
 * Hosts a CefSharp browser that loads the view model's help address and runs in-page search from a
 * text box and previous/next controls. Loading happens when the DataContext changes. The search
 * handlers assume the DataContext is a DriveHelpViewModel and push CanSearch back to it.
 */
using FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.ViewModels;
using CefSharp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace FenveZa.Virgo.UI.Views.GT8.ParameterReferenceGuide.Views
{
    /// <summary>
    /// Interaction logic for DriveHelpView.xaml
    /// </summary>
    public partial class DriveHelpView : UserControl
    {
        public DriveHelpView()
        {
            InitializeComponent();
            DataContextChanged += OnDriveHelpViewDataContextChanged;
        }

        private void OnDriveHelpViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The cast has no type check, so a DataContext of another type throws; a null or empty
            // address leaves the browser unloaded.
            string url = ((DriveHelpViewModel)this.DataContext).HelpUrl;
            if (!string.IsNullOrEmpty(url))
            {
                Browser.LoadUrl(url);
            }
        }

        private void OnSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only text counts as empty: it stops finding, which clears the highlights,
            // and disables search.
            if ((sender is TextBox textBox) && (!string.IsNullOrWhiteSpace(textBox.Text)))
            {
                Browser.Find(textBox.Text, true, false, false);
                ((DriveHelpViewModel)this.DataContext).CanSearch = true;
            }
            else
            {
                Browser.StopFinding(true);
                ((DriveHelpViewModel)this.DataContext).CanSearch = false;
            }
        }

        private void OnFindNextPrev(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // The sender is matched by element name, so FindPrev and FindNext need distinct
                // names; the last Find argument marks the call as a follow-up to the current
                // search.
                if (element.Name == FindPrev.Name)
                {
                    Browser.Find(SearchTextBox.Text, false, false, true);
                }
                else if (element.Name == FindNext.Name)
                {
                    Browser.Find(SearchTextBox.Text, true, false, true);
                }
            }
        }
    }
}
