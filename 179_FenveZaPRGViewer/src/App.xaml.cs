using System.Windows;
using CefSharp;

namespace FenveZa.PRG_Viewer
{
    /// <summary>
    /// Starts the browser with the prg scheme answered from the device data's guides, then opens the viewer.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            using (var settings = new CefSharp.Wpf.CefSettings())
            {
                settings.RegisterScheme(new CefCustomScheme { SchemeName = EmbeddedHelpResourceHandlerFactory.SchemeName, SchemeHandlerFactory = new EmbeddedHelpResourceHandlerFactory() });
                Cef.Initialize(settings);
            }

            base.OnStartup(e);
        }
    }
}
