// Stand-in for CefSharp.Core (the embedded Chromium browser, not served): the one-time browser start-up.
// There is no browser engine; Initialize only records the settings.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>Settings for starting the browser engine.</summary>
    public abstract class CefSettingsBase : IDisposable
    {
        public LogSeverity LogSeverity { get; set; }

        public string Locale { get; set; }

        public string ResourcesDirPath { get; set; }

        public string LocalesDirPath { get; set; }

        public IList<CefCustomScheme> CefCustomSchemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            CefCustomSchemes.Add(scheme);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The browser engine of the process; it can be started once.</summary>
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettingsBase settings)
        {
            if (IsInitialized)
            {
                throw new InvalidOperationException("Cef can only be initialized once per process.");
            }
            IsInitialized = true;
            return true;
        }
    }
}
