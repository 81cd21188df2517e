using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Controls
{
	/// <summary>
	/// A control to host a web browser
	/// </summary>
	public class WebBrowserHost : Control
	{
		/// <summary>
		/// The webpage which is associated with the browser.
		/// </summary>
		public static readonly DependencyProperty WebpagePathProperty = DependencyProperty.Register(
			"WebpagePath",
			typeof(string),
			typeof(WebBrowserHost),
			new PropertyMetadata(default(string), OnWebpagePathChanged));

		/// <summary>
		/// The logger
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The actual web browser, represented as a Windows Forms WebBrowser.
		/// </summary>
		private System.Windows.Forms.WebBrowser _webBrowser;

		/// <summary>
		/// Initializes static members of the <see cref="WebBrowserHost"/> class.
		/// </summary>
		static WebBrowserHost()
		{
			// Makes the control take its template from the default style keyed on this type, and
			// that template must contain PART_WebBrowser.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
				typeof(WebBrowserHost),
				new FrameworkPropertyMetadata(typeof(WebBrowserHost)));
		}

		/// <summary>
		/// Gets or sets the webpage path.
		/// </summary>
		public string WebpagePath
		{
			get
			{
				return (string)GetValue(WebpagePathProperty);
			}

			set
			{
				SetValue(WebpagePathProperty, value);
			}
		}

		/// <summary>
		/// Called when the template has been applied
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Stays null when the template has no PART_WebBrowser element or that element is not a
			// Forms WebBrowser; refreshes are then skipped with a warning.
			_webBrowser = Template.FindName("PART_WebBrowser", this) as System.Windows.Forms.WebBrowser;
		}

		/// <summary>
		/// Called when [render size changed].
		/// </summary>
		/// <param name="sizeInfo">The size info.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Checked in base class")]
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);

			Logger.Debug("Refreshing web browser because render size has changed");
			// The page is navigated again on every size change, not only when the path changes.
			RefreshWebBrowser(WebpagePath);
		}

		/// <summary>
		/// Called when the webpage path has changed
		/// </summary>
		/// <param name="d">The object on which the property has changed.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> 
		/// instance containing the event data.</param>
		private static void OnWebpagePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The callback is static, so the host instance has to be recovered from the sender.
			WebBrowserHost host = d as WebBrowserHost;
			if (host != null)
			{
				string webpagePath = (string)e.NewValue;
				Logger.Debug("Refreshing web browser because webpage path has changed");
				host.RefreshWebBrowser(webpagePath);
			}
		}

		/// <summary>
		/// Refreshes the web browser.
		/// </summary>
		/// <param name="webpagePath">The webpage path.</param>
		private void RefreshWebBrowser(string webpagePath)
		{
			// A path change can arrive before the template is applied, and in that case there is
			// no browser to refresh yet.
			if (_webBrowser == null)
			{
                Logger.Warn("Tried to refresh web browser page when web browser not defined");
				return;
			}
			
			try
			{
				// A null or empty path hides the browser and does not navigate, so an old page is
				// not left showing.
				if (string.IsNullOrEmpty(webpagePath))
				{
					_webBrowser.Hide();
					Logger.Warn("Trip log: help path could not be retrieved");
				}
				else
				{
					_webBrowser.Show();
					Logger.Info("Navigating to webpage {0}", webpagePath);
					_webBrowser.Navigate(webpagePath);
				}
			}
			catch (Exception ex)
			{
				// Navigation errors are logged and swallowed so the view keeps running.
				Logger.Error(ex, "Failed to navigate to webpage");
			}
		}
	}
}
