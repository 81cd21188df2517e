using System;

namespace FenveZa.Core.Host {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {

        private static System.Threading.Mutex _singleInstanceMutex = null;
        
        private static string _mutexName = null;
        
        /// <summary>
        /// OEM name, if there is one
        /// </summary>
        internal static string OEMName { get; private set; }
        
        internal static bool SuppressErrors { get; private set; }
        
        /// <summary>
        /// Application Name
        /// </summary>
        internal static string Name {
            get {
                string appName = System.Configuration.ConfigurationManager.AppSettings[@"AppName"];
                if (string.IsNullOrEmpty(appName)) {
                    appName = global::FenveZa.Core.Host.Strings.SR.AppTitle;
                }
                return appName;
            }
        }
        
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e) {
            // Set current UI culture to match current culture
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            
            ProcessArgs();
            
            string mutexName = _mutexName ?? System.Configuration.ConfigurationManager.AppSettings[@"SingleInstanceMutexName"];
            if (!string.IsNullOrEmpty(mutexName)) {
                bool createdNew;
                _singleInstanceMutex = new System.Threading.Mutex(true, mutexName, out createdNew);
                if (!createdNew) {
                    if (!SuppressErrors) {
                        QuaneniaSoftware.Windows.Controls.ThemedMessageBox.Show(global::FenveZa.Core.Host.Strings.SR.ErrorInstanceAlreadyRunning, Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    this.Shutdown(-1);
                    return;
                }
            }
            
            // Perform CefSharp settings and initialize here - the web client requires this and cannot be initialized twice
            try {
                if (!CefSharp.Cef.IsInitialized) {
                	// Explicitly set the runtime caches and resources directories so that it doesn't get put into the temp folder which has removal issues
                	// See https://github.com/cefsharp/CefSharp/issues/1679
                	string resources = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dependencies");
                	string locales = System.IO.Path.Combine(resources, "locales");
                	using (var settings = new CefSharp.Wpf.CefSettings() { LogSeverity = CefSharp.LogSeverity.Disable, Locale = System.Threading.Thread.CurrentThread.CurrentCulture.Name, ResourcesDirPath = resources, LocalesDirPath = locales }) {
                		settings.RegisterScheme(new CefSharp.CefCustomScheme() { SchemeName = EmbeddedHelpResourceHandlerFactory.SchemeName, SchemeHandlerFactory = new EmbeddedHelpResourceHandlerFactory() });
                		CefSharp.Cef.Initialize(settings);
                	}
                }
            }
            catch (Exception) {
                this.Shutdown(-1);
            }
            
            // Pass control to Bootstrapper to create the shell
            try {
                new FenveZa.Core.Host.Bootstrapper();
                this.Shutdown(0);
            }
            catch (Exception) {
                this.Shutdown(-1);
            }
        }
        
        private static void ProcessArgs() {
            foreach (string arg in Environment.GetCommandLineArgs()) {
                string lowerArg = arg.ToLower();
                if (lowerArg.StartsWith("/oem:") && (arg.Length > 5)) {
                    OEMName = arg.Substring(5);
                }
                else if (lowerArg.StartsWith("/mutex:") && (arg.Length > 7)) {
                    _mutexName = "Local\\" + arg.Substring(7);
                }
                else if (lowerArg == "/testautomation") {
                    SuppressErrors = true;
                }
            }
        }
    }
}
