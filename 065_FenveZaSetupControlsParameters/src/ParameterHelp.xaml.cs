using Microsoft.Web.WebView2.Core;
using System;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Parameters
{
    /// <summary>
    /// Interaction logic for ParameterHelp.xaml
    /// </summary>
    public partial class ParameterHelp : UserControl
    {
        /// <summary>
        /// Trip-help and home targets. They are set only by a Load made before the browser is ready
        /// and otherwise stay null, and the two buttons act only when _rootUrl is non-null.
        /// </summary>
        private string _tripRootUrl;
        private string _rootUrl;
        /// <summary>
        /// Pending URL, read and cleared under the lock when initialisation completes.
        /// </summary>
        private string _url;

        public ParameterHelp()
        {
            InitializeComponent();
            InitialiseAsync();
        }

        /// <summary>
        /// Custom schemes belong to the environment options, so help is registered before the
        /// environment is created.
        /// </summary>
        private async void InitialiseAsync()
        {
            var customScheme = new CoreWebView2CustomSchemeRegistration("help");
            var schemes = new System.Collections.Generic.List<CoreWebView2CustomSchemeRegistration>()
            {
                customScheme
            };
            var options = new CoreWebView2EnvironmentOptions(null, null, null, false, schemes);
            // The user data folder is FenveZa\Setup under the common application data folder.
            var env = await CoreWebView2Environment.CreateAsync(userDataFolder: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FenveZa", "Setup"), options: options);

            // The handler is attached before EnsureCoreWebView2Async so the completion event is
            // not missed.
            WebBrowser.CoreWebView2InitializationCompleted += WebBrowser_CoreWebView2InitializationCompleted;
            await WebBrowser.EnsureCoreWebView2Async(env);
        }

        private void WebBrowser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            WebBrowser.CoreWebView2.AddWebResourceRequestedFilter("help://*", CoreWebView2WebResourceContext.All);
            WebBrowser.CoreWebView2.WebResourceRequested += CoreWebView2_WebResourceRequested;
            string url = null;
            // Takes the pending URL and clears it in one step so it is navigated only once.
            lock (this)
            {
                if (!String.IsNullOrEmpty(_url))
                {
                    url = _url;
                    _url = null;
                }
            }
            if (!string.IsNullOrEmpty(url))
            {
                Load(url);
            }
        }

        private void CoreWebView2_WebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            string url = HttpUtility.UrlDecode(e.Request.Uri);

            url = url.Split('#')[0];

            string contentType = MimeMapping.GetMimeMapping(Path.GetFileName(url));
            
            var webView = sender as CoreWebView2;
            Stream content = DeviceSupport.DeviceSupportProvider.PrgProvider.OpenPrgFile(url);

            // Each intercepted request is answered 200 OK with no-cache headers and the stream
            // from OpenPrgFile as the body.
            CoreWebView2WebResourceResponse result = webView.Environment.CreateWebResourceResponse(content,
                200,
                "OK",
                string.Join("\n", new string[]
                {
            "Content-Type: " + contentType,
            "Cache-Control: no-cache",
            "Connection: keep-alive"
                 })
            );

            e.Response = result;
        }

        /// <summary>
        /// Before the browser is ready, the URL is stored as pending and as the home and trip-help
        /// target. Afterwards it is navigated directly and the stored targets stay as they were.
        /// </summary>
        public void Load(string url) 
        {
            if (WebBrowser == null || WebBrowser.CoreWebView2 == null)
            {
                lock (this)
                {
                    _url = url;
                    _rootUrl = url;
                    _tripRootUrl = _url;
                }
            }
            else 
            {
                WebBrowser.CoreWebView2.Navigate(url);
            }
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            if(WebBrowser.CoreWebView2 != null)
            {
                WebBrowser.CoreWebView2.GoBack();
            }
        }

        private void ButtonForward_Click(object sender, RoutedEventArgs e)
        {
            if(WebBrowser.CoreWebView2 != null)
            {
                WebBrowser.CoreWebView2.GoForward();
            }
        }

        private void buttonTripHelp_Click(object sender, RoutedEventArgs e)
        {
            if (_rootUrl != null && WebBrowser.CoreWebView2 != null)
            {
                WebBrowser.CoreWebView2.Navigate(_tripRootUrl);
            }
        }

        private void buttonHome_Click(object sender, RoutedEventArgs e)
        {
            if (_rootUrl != null && WebBrowser.CoreWebView2 != null)
            {
                WebBrowser.CoreWebView2.Navigate(_rootUrl);
            }
        }
    }

}
