// Stand-in for CefSharp (the embedded Chromium browser, not served): the loading-state event a browser raises.
using System;

namespace CefSharp
{
    /// <summary>Raised when the browser starts or stops loading; says whether it can go back or forward.</summary>
    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool canGoBack, bool canGoForward, bool isLoading)
        {
            CanGoBack = canGoBack;
            CanGoForward = canGoForward;
            IsLoading = isLoading;
        }

        public bool CanGoBack { get; }

        public bool CanGoForward { get; }

        public bool IsLoading { get; }
    }
}
