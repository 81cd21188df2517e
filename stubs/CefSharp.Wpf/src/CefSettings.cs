// Stand-in for CefSharp.Wpf (the embedded Chromium browser for WPF, not served): the WPF engine settings.
namespace CefSharp.Wpf
{
    /// <summary>Browser engine settings for WPF applications.</summary>
    public class CefSettings : CefSettingsBase
    {
    }
}
