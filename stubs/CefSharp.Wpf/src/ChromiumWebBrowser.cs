// Stand-in for CefSharp.Wpf (the embedded Chromium browser for WPF, not served): the browser control. There is no
// browser engine: it is never initialised, keeps the address it is given, shows no page, finds nothing and has no
// history to go back or forward in.
using System;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    /// <summary>The browser control of a WPF window.</summary>
    public class ChromiumWebBrowser : Control
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(nameof(Address), typeof(string),
            typeof(ChromiumWebBrowser), new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).AddressChanged?.Invoke(d, e)));

        public static readonly DependencyProperty IsBrowserInitializedProperty = DependencyProperty.Register(nameof(IsBrowserInitialized), typeof(bool),
            typeof(ChromiumWebBrowser), new PropertyMetadata(false, (d, e) => ((ChromiumWebBrowser)d).IsBrowserInitializedChanged?.Invoke(d, e)));

        public event DependencyPropertyChangedEventHandler AddressChanged;

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

#pragma warning disable CS0067 // no engine: nothing ever loads
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
#pragma warning restore CS0067

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public bool IsBrowserInitialized => (bool)GetValue(IsBrowserInitializedProperty);

        public bool CanGoBack => false;

        public bool CanGoForward => false;

        public void LoadUrl(string url)
        {
        }

        public void LoadHtml(string html)
        {
        }

        public void Find(string searchText, bool forward, bool matchCase, bool findNext)
        {
        }

        public void StopFinding(bool clearSelection)
        {
        }

        public void Back()
        {
        }

        public void Forward()
        {
        }
    }
}
