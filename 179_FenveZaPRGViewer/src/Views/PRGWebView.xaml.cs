/*
 * Code-behind of the browser window: it takes the PRGViewerViewModel from the DataContext set by
 * the XAML, loads WebUrl changes into the CefSharp browser, reports back and forward availability
 * to the view model and runs find-in-page from the search box.
 */
using FenveZa.PRG_Viewer.EventArgs;
using FenveZa.PRG_Viewer.ViewModels;
using FenveZa.PRG_Viewer.Strings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CefSharp;

namespace FenveZa.PRG_Viewer.Views
{
	/// <summary>
	/// Interaction logic for PRGViewer.xaml
	/// </summary>
	public partial class PRGWebView : Window
	{
		#region - Fields -
		private ViewModels.PRGViewerViewModel _vm;
		#endregion

		#region - Constructor -
		public PRGWebView()
		{
			InitializeComponent();

			// The view model must already be created by the XAML at this point; any other
			// DataContext throws here.
			if (DataContext is PRGViewerViewModel vm)
				this._vm = vm;
			else
				throw new System.NullReferenceException("Data context is null");

			// Search stays disabled until the browser reports it is initialised; see
			// OnBrowserInitializedChanged.
			SearchTextBox.IsEnabled = false;
		}
		#endregion

		#region - Methods -
		private void OnBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
		{
			if (_vm != null)
			{
				_vm.CanNavigateBackward = e.CanGoBack;
				_vm.CanNavigateForward = e.CanGoForward;
			}
		}

		private void OnBrowser_AddressChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is string newUrl && !string.IsNullOrWhiteSpace(newUrl))
			{
				// The NoPRG text is not a URL, so it is rendered as centred HTML rather than
				// navigated to; blank values show the same message.
				if (newUrl == SR.NoPRG)
					Browser.LoadHtml(GetCenteredHtml(newUrl));
				else
					Browser.LoadUrl(newUrl);

				_vm.BrowserAddressChangedCallback(newUrl);
			}
			else
				Browser.LoadHtml(GetCenteredHtml(SR.NoPRG));
		}

		private void OnSearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (sender is TextBox textBox && !string.IsNullOrWhiteSpace(textBox.Text))
			{
				// Each edit starts a new forward, case-insensitive search; clearing the box stops
				// finding and resets CanSearch.
				Browser.Find(textBox.Text, true, false, false);
				_vm.CanSearch = true;
			}
			else
			{
				Browser.StopFinding(true);
				_vm.CanSearch = false;
			}
		}

		private void OnFindNextPrev(object sender, MouseButtonEventArgs e)
		{
			if (sender is FrameworkElement fe)
			{
				// The sender is identified by comparing its Name with the named FindPrev and
				// FindNext elements; both continue the current search, backward or forward.
				if (fe.Name == FindPrev.Name)
					Browser.Find(SearchTextBox.Text, false, false, true);
				else if (fe.Name == FindNext.Name)
					Browser.Find(SearchTextBox.Text, true, false, true);
			}
		}

		private void OnNavigate(object sender, NavButtonClickedEventArgs e)
		{
			if (e.Direction == NavigationDirection.Back && Browser.CanGoBack)
				Browser.Back();
			else if (e.Direction == NavigationDirection.Forward && Browser.CanGoForward)
				Browser.Forward();
		}

		private void OnBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is bool isInit) 
				SearchTextBox.IsEnabled = isInit;
		}

		private string GetCenteredHtml(string txt) => OTag + txt + CTag;

		/// <summary>
		/// Style elements applied to the 'NO DEVICE LOADED' HTML Markup 
		/// </summary>
		private readonly string OTag = @"<span style=""font-family: Segoe UI; font-size: 14px; position: absolute; top: 50%; left: 50%; transform: translateX(-50%) translateY(-50%);"">";
		private readonly string CTag = "</span>";
		#endregion
	}
}
