/*
 * Boots a WPF shell application. The constructor configures NLog from command-line options,
 * records the install and data paths, and builds a MEF container over the plugins folder, common
 * dependency assemblies and any extension folders. It then composes this object into that
 * container so its own imports get filled. After composition succeeds, it wires up a service
 * locator, merges the imported resource dictionaries, loads settings and the saved UI culture,
 * runs the startup tasks and initialises the main frame. Shutdown asks each shutdown task in turn
 * and only saves settings and exits when every task agrees.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using FenveZa.ActivityShell.UI;
using FenveZa.Core;
using FenveZa.Core.OEM;
using FenveZa.ActivityShell.Application.ServiceProvider;
using System.Diagnostics;
using FenveZa.ActivityShell.Application.Extensions;
using System.IO;
using MessageBox = FenveZa.UICommon.WPFCustomControls.MessageBox.MessageBox;
using FenveZa.Core.MEF;
using System.Reflection;
using NLog;
using NLog.Targets;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using NLog.Config;
using System.Globalization;
using System.Threading;

namespace FenveZa.ActivityShell.Application
{
    public class ActivityShellApplication : IApplication
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resolved lazily: Value is read only after the startup tasks have run, so the main frame
        /// export is not created before then.
        /// </summary>
        [Import]
        private Lazy<IMainFrame> _mainFrame;

        /// <summary>
        /// AllowDefault lets composition succeed with no export under the Theme contract; the field
        /// then stays null and MergeResources skips it.
        /// </summary>
        [Import("Theme", typeof(ResourceDictionary), AllowDefault = true)]
        private ResourceDictionary _ThemeResources;
        /// <summary>
        /// Collects exports under the ResourceDictionary type contract, which is separate from the
        /// Theme contract above, so the theme is not picked up twice.
        /// </summary>
        [ImportMany(typeof(ResourceDictionary))]
        private IEnumerable<ResourceDictionary> _ResourceDictionaries;
        [Import]
        private SettingsWrapper _settings;
        /// <summary>
        /// Read by both the startup pass and the application ready pass; because each entry is
        /// Lazy, a task instance is created on the first Value read and reused by the later pass.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IApplicationStartupTask>> _startupTasks;
        /// <summary>
        /// Consulted in enumeration order by ShutdownRequested, where the first refusal stops the
        /// loop.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IApplicationShutdownTask>> _shutdownTasks;
        /// <summary>
        /// Created in InitialiseMEF with the boot container as its parent, then handed to the
        /// service locator and SystemInstances.
        /// </summary>
        private CompositionContainer _mainMEFContainer;
        private IServiceLocator _ServiceLocator;

        /// <summary>
        /// The folder names end in a backslash and are combined with the application base directory
        /// in InitialiseSystemInfo.
        /// </summary>
        const string cDataDir = "data\\";
        const string cPluginDir = "plugins\\";
        const string cDeviceDataDir = "DeviceData\\";
        const int SDKPluginsMinVersion = 2;
        const int SDKPluginsMaxVersion = 4;

        /// <summary>
        /// All startup happens inside the constructor, so creating an instance runs the
        /// application; the exports of bootContainer also become available to imports in the main
        /// container.
        /// </summary>
        public ActivityShellApplication(CompositionContainer bootContainer)
        {
            // Logging is configured first so that every later step, including the version line
            // below, goes to the chosen targets.
            InitialiseTraceAndEvents();

            Assembly asm = Assembly.GetEntryAssembly();
            // Element zero of each attribute array is read, so the entry assembly must carry both
            // the file version and informational version attributes.
            Logger.Info("App start. AssemblyVersion={0}, FileVersion={1}, InfoVersion={2}, OS={3}, OS64bit={4}, .Net={5}, #uP={6}, Culture={7}",
                        asm.GetName().Version,
                        ((AssemblyFileVersionAttribute)asm.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0]).Version,
                        ((AssemblyInformationalVersionAttribute)asm.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)[0]).InformationalVersion,
                        Environment.OSVersion,
                        Environment.Is64BitOperatingSystem,
                        Environment.Version,
                        Environment.ProcessorCount,
                        CultureInfo.CurrentCulture.Name);
            Logger.Info("Command line: " + Environment.CommandLine);

            // WPF allows one Application per AppDomain, and constructing it sets
            // Application.Current, which the steps below rely on.
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application();
            }

            // Paths must be set before InitialiseMEF, which reads SystemInfo.PluginsPath.
            InitialiseSystemInfo();

            if (InitialiseMEF(bootContainer))
            {
                // With explicit shutdown mode, closing windows never ends the process; only a call
                // to Application.Shutdown does, as in Shutdown below.
                System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                System.Windows.Application.Current.Exit += (o, e) => { Logger.Info("App exit. Mem={0}/{1}/{2}, uPTime={3}", Process.GetCurrentProcess().WorkingSet64, Process.GetCurrentProcess().PeakWorkingSet64, GC.GetTotalMemory(false), Process.GetCurrentProcess().TotalProcessorTime); };

                _ServiceLocator = new MEFServiceLocator(_mainMEFContainer);

                // The container and locator are published before resources, settings and tasks, so
                // code run in those steps can resolve services through SystemInstances.
                SystemInstances.Initialise(_mainMEFContainer);
                SystemInstances.ServiceLocator = _ServiceLocator;

                MergeResources();

                _settings.Initialise();

                // An empty default means no culture was saved, and the thread's UI culture is then
                // left as it is.
                string culture = _settings._UserSettingsManager.ReadString("SelectedCulture", string.Empty);
                if (!string.IsNullOrEmpty(culture))
                {
                    try
                    {
                        // Only the current thread's UI culture changes, so a name such as fr-FR
                        // affects resource lookups on this thread; a name that CultureInfo rejects
                        // throws and is swallowed below.
                        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
                    }
                    catch
                    {
                        //Ignore if culture isn't supported
                    }
                }

                ExecuteStartupTasks();

                // Reading Value creates the frame export; a null result ends the application
                // through the normal shutdown-task path.
                if (_mainFrame.Value != null)
                {
                    _mainFrame.Value.Initialise();
                }
                else
                {
                    Shutdown();
                }
            }
            else
            {
                // Exit code -1 marks failed composition; no shutdown tasks run and no settings are
                // saved, since those imports were never filled.
                System.Windows.Application.Current.Shutdown(-1);
            }
        }

        /// <summary>
        /// When a task refuses, false is returned and the application keeps running; otherwise it
        /// exits with code 0.
        /// </summary>
        public bool Shutdown()
        {
            Logger.Info("App shutdown");

            bool okToShutdown = ShutdownRequested();
            if (okToShutdown)
            {
                System.Windows.Application.Current.Shutdown(0);
            }

            return okToShutdown;
        }

        /// <summary>
        /// Can be called on its own to ask whether closing is allowed, and it saves settings
        /// whenever every task agrees, even if no shutdown follows.
        /// </summary>
        public bool ShutdownRequested()
        {
            bool okToShutdown = true;

            // With no tasks registered, the result stays true and settings are saved.
            foreach (Lazy<IApplicationShutdownTask> task in _shutdownTasks)
            {
                okToShutdown = task.Value.ExecuteApplicationShutdownTask();
                if (!okToShutdown)
                    break;
            }

            if (okToShutdown)
            {
                _settings.Save();
            }

            return okToShutdown;
        }

        void InitialiseTraceAndEvents()
        {
            LogLevel minLevel = LogLevel.Info;
            // The log option names a file and lv picks a level letter; either may be absent.
            string logFile = CommandLineArgs.Current.Options.Get("log", null);
            string logVerboseLevel = CommandLineArgs.Current.Options.Get("lv", null);
            if (logVerboseLevel != null)
            {
                // d, t and i choose Debug, Trace or Info; any other letter leaves the default of
                // Info.
                if (logVerboseLevel == "d")
                {
                    minLevel = LogLevel.Debug;
                }
                else if (logVerboseLevel == "t")
                {
                    minLevel = LogLevel.Trace;
                }
                else if (logVerboseLevel == "i")
                {
                    minLevel = LogLevel.Info;
                }

                // With a level but no file, a rule from that level up to Fatal is added to the
                // target named file in the already loaded configuration, and existing loggers are
                // refreshed to pick it up.
                if (logFile == null)
                {
                    LogManager.Configuration.AddRule(minLevel, LogLevel.Fatal, "file");
                    LogManager.ReconfigExistingLoggers();
                }
            }
            // A log file replaces the whole configuration with one file target, so targets from
            // the earlier configuration stop receiving messages. For example, a path with lv set
            // to t sends Trace through Fatal to that file only; the old file is deleted at
            // startup.
            if (logFile != null)
            {
                var config = new LoggingConfiguration();
                var logfile = new FileTarget("actfile") { FileName = logFile, Header = "=== LOG START ===", Footer = "=== LOG END ===", DeleteOldFileOnStartup = true, KeepFileOpen = true };
                config.AddRule(minLevel, LogLevel.Fatal, logfile);
                LogManager.Configuration = config;
            }
        }

        /// <summary>
        /// Builds a single aggregate catalog and composes it. On any composition failure it returns
        /// false after logging and, outside test automation mode, showing a message box.
        /// </summary>
        private bool InitialiseMEF(CompositionContainer parentContainer)
        {
            var isSuccess = true;

            // The stopwatch splits the time into the plugin catalog, the rest of catalog setup,
            // and composition, and the split is logged at the end.
            Stopwatch uPerf = Stopwatch.StartNew();

            RecursiveDirectoryCatalog mefCat = new RecursiveDirectoryCatalog(SystemInfo.PluginsPath);

            long uPerfPlugin = uPerf.ElapsedMilliseconds;

            Logger.Debug("Loading plugins");
            // Only assemblies in Dependencies whose names match the FenveZa Common pattern are
            // added.
            DirectoryCatalog mefExtraCat = new DirectoryCatalog("Dependencies", "FenveZa.*Common*.dll");
            var aggregateCatalog = new AggregateCatalog(mefCat, mefExtraCat);

            // The safe option is passed through to the extensions manager; extCat collects every
            // extension source found below.
            var extCat = ExtensionsManager.InitaliseMefCatalog(CommandLineArgs.Current.HasOption("safe"));

            // The noext option skips the global and user folders only; command-line folders and
            // files are still loaded.
            if (!CommandLineArgs.Current.HasOption("noext"))
            {
                //Load Global extensions in ProgramData
                string path = Environment.GetEnvironmentVariable(@"ConnectSDK_GlobalExtensionsPath");
                // The environment variable overrides the default folder under
                // CommonApplicationData.
                path = path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OEMInfo.CompanyFolderName, OEMInfo.CommonApplicationFolderName, "Extensions");

                if (Directory.Exists(path))
                {
                    SystemInfo.AddExtensionsPath(path);
                    Logger.Info("Loading global extensions from " + path);
                    extCat.LoadFromDirectory(path, recursive: true);
                }
                else
                {
                    //Fall back to a "Connect" folder
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OEMInfo.CompanyFolderName, "Connect", "Extensions");
                    if (Directory.Exists(path))
                    {
                        SystemInfo.AddExtensionsPath(path);
                        Logger.Info("Fallback location - Loading global extensions from " + path);
                        extCat.LoadFromDirectory(path, recursive: true);
                    }
                }

                //Load User extensions in AppData\local
                path = Environment.GetEnvironmentVariable(@"ConnectSDK_UserExtensionsPath");
                path = path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), OEMInfo.CompanyFolderName, OEMInfo.CommonApplicationFolderName, "Extensions");

                // User extensions are loaded after global ones, into the same extension catalog.
                if (Directory.Exists(path))
                {
                    SystemInfo.AddExtensionsPath(path);
                    Logger.Info("Loading user extensions from " + path);
                    extCat.LoadFromDirectory(path, recursive: true);
                }
            }

            //Command line specified extensions
            var pathArgVal = CommandLineArgs.Current.Options["ExtensionsDir"];
            // ExtensionsDir holds semicolon-separated folders, each loaded recursively; a folder
            // that does not exist is skipped without a log entry. For example, a;b loads a and
            // then b.
            if (!string.IsNullOrEmpty(pathArgVal))
            {
                foreach (var path in pathArgVal.Split(';'))
                {
                    if (Directory.Exists(path))
                    {
                        Logger.Info("Adding extra plugins directory (recursive): " + path);
                        extCat.LoadFromDirectory(path, recursive: true);
                        SystemInfo.AddExtensionsPath(path);
                    }
                }
            }

            //Command line specified extensions
            pathArgVal = CommandLineArgs.Current.Options["Extensions"];
            // Extensions lists single assembly files; for each file that exists, its folder is
            // registered as an extensions path.
            if (!string.IsNullOrEmpty(pathArgVal))
            {
                foreach (var path in pathArgVal.Split(';'))
                {
                    if (File.Exists(path))
                    {
                        Logger.Info("Adding extra plugin: " + path);
                        extCat.Load(path);
                        SystemInfo.AddExtensionsPath(Path.GetDirectoryName(path));
                    }
                }
            }

            // The extension catalog is added only when something was loaded into it.
            if (extCat.HasAny)
            {
                aggregateCatalog.Catalogs.Add(extCat.Catalog);
            }

            long uPerfMid = uPerf.ElapsedMilliseconds;

            _mainMEFContainer = new CompositionContainer(aggregateCatalog, parentContainer);

            // The batch exports the container itself and this instance as IApplication, and adds
            // this object as a part so its own imports are filled during Compose.
            CompositionBatch batch = new CompositionBatch();
            batch.AddExportedValue(_mainMEFContainer);
            batch.AddPart(this);
            batch.AddExportedValue((IApplication)this);

            try
            {
                Logger.Debug("Initialising plugins");
                _mainMEFContainer.Compose(batch);
            }
            catch (CompositionException ce)
            {
                Logger.Fatal(ce, "Composition error: Composition Exception");

                if (!SystemInfo.IsTestAutomationModeActive)
                {
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format(Strings.SR.CompositionExceptionMessage, Strings.SR.CompositionErrorString), Strings.SR.CompositionExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None);
                }
                isSuccess = false;
            }
            catch (ReflectionTypeLoadException re)
            {
                Logger.Fatal(re, "Composition error: Type loading exception");
                foreach (Exception ex in re.LoaderExceptions)
                {
                    Logger.Fatal("Loader Exception: " + ex.Message);
                }

                if (!SystemInfo.IsTestAutomationModeActive)
                {
                    // The first loader exception's message is passed as extra detail, or null when
                    // the list is empty.
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format(Strings.SR.CompositionExceptionMessage, Strings.SR.CompositionLoadError), Strings.SR.CompositionExceptionTitle, (re.LoaderExceptions.Length > 0) ? re.LoaderExceptions[0].Message : null, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None);
                }
                isSuccess = false;
            }
            catch (Exception e)
            {
                Logger.Fatal(e, "Composition error: General");

                if (!SystemInfo.IsTestAutomationModeActive)
                {
                    MessageBox.Show(string.Format(Strings.SR.CompositionExceptionMessage, Strings.SR.GeneralCompositionError), Strings.SR.CompositionExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None);
                }
                isSuccess = false;
            }

            uPerf.Stop();
            // For example, if the plugins catalog finished at 120ms, catalog setup at 200ms and
            // the total is 650ms, the log shows Plugins 120, Dependencies 80 and composition 450;
            // the Dependencies figure covers all catalog work after plugins.
            Logger.Debug("PERF: Main MEF container composition time: Total: {0}ms (cats: Plugins: {1}ms, Dependencies: {2}ms) composition: {3}ms", uPerf.ElapsedMilliseconds, uPerfPlugin, uPerfMid - uPerfPlugin, uPerf.ElapsedMilliseconds - uPerfMid);


            return isSuccess;
        }

        /// <summary>
        /// With a base directory of C:\App\, the plugins path becomes C:\App\plugins\. Common and
        /// user data go under the company folder and then the application folder in
        /// CommonApplicationData and LocalApplicationData.
        /// </summary>
        void InitialiseSystemInfo()
        {
            string appPath = AppDomain.CurrentDomain.BaseDirectory;

            string pluginPath = Path.Combine(appPath, cPluginDir);
            string dataPath = Path.Combine(appPath, cDataDir);
            string deviceDataPath = Path.Combine(appPath, cDeviceDataDir);
            string commonDataRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), OEMInfo.CompanyFolderName);
            string userDataRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), OEMInfo.CompanyFolderName);
            string commonDataPath = Path.Combine(commonDataRoot, OEMInfo.ApplicationFolderName);
            string userDataPath = Path.Combine(userDataRoot, OEMInfo.ApplicationFolderName);

            SystemInfo.SetPaths(appPath, pluginPath, dataPath, deviceDataPath, commonDataPath, userDataPath, commonDataRoot, userDataRoot, CommandLineArgs.Current);
        }

        /// <summary>
        /// The theme is merged first; because WPF searches merged dictionaries from last to first,
        /// a later dictionary wins when two define the same key.
        /// </summary>
        private void MergeResources()
        {
            if (_ThemeResources != null)
            {
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(_ThemeResources);
            }
            foreach (ResourceDictionary rd in _ResourceDictionaries)
            {
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(rd);
            }
        }

        private void ExecuteStartupTasks()
        {
            // The null check covers a call made before composition has filled the import.
            if (_startupTasks != null)
            {
                Logger.Debug("Executing startup tasks");

                foreach (Lazy<IApplicationStartupTask> task in _startupTasks)
                {
                    try
                    {
                        task.Value.ExecuteApplicationStartupTask();
                    }
                    catch (Exception runtimeException)
                    {
                        // Eat the exception and keep going so plugins are independant.
                        Logger.Error(runtimeException, "A startup task threw an exception. It will be ignored.");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same Lazy entries as the startup pass, so each task instance is reused rather
        /// than created again; it runs only when called from outside this class.
        /// </summary>
        public void ExecuteApplicationReadyTasks()
        {
            if (_startupTasks != null)
            {
                Logger.Debug("Executing application ready tasks");

                foreach (Lazy<IApplicationStartupTask> task in _startupTasks)
                {
                    try
                    {
                        task.Value.ExecuteApplicationReadyTask();
                    }
                    catch (Exception runtimeException)
                    {
                        // Eat the exception and keep going so plugins are independant.
                        Logger.Error(runtimeException, "An application ready task threw an exception. It will be ignored.");
                    }
                }
            }
        }
    }
}
