/*
 * Builds and starts the application as soon as it is constructed. The constructor records an
 * optional variant name, turns on telemetry, then runs startup, which composes a MEF container
 * from the Core directory, fills this object's imports, and merges an OEM resource dictionary into
 * the application resources. It then initialises themes, shows the splash screen and hands control
 * to the imported startup engine. Telemetry is shut down in the finally block whether startup
 * completes, stops early or throws.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows;
using FenveZa.Core.Host.Strings;
using FenveZa.Core.UI;
using FenveZa.DeviceSupport;
using FenveZa.Setup.Telemetry;
using Application = System.Windows.Application;
using Thread = System.Threading.Thread;

namespace FenveZa.Core.Host
{
    internal class Bootstrapper
    {
        private const int cExpiryDaysAfterBuild = 78;
        private const int cChangeWarningDaysAfterBuild = 90;

        private readonly string _variantName;

        /// <summary>
        /// AllowDefault leaves the field null when no export matches, so the null check in
        /// StartBootStrap decides between starting the engine and showing the missing-engine error.
        /// </summary>
        [Import(typeof(IApplicationStartup), AllowDefault = true)]
        private IApplicationStartup _appStartup;

        /// <summary>
        /// Wrapped in Lazy so the splash screen is only created when Value is read just before
        /// Show.
        /// </summary>
        [Import(typeof(ISplashScreen), AllowDefault = true)]
        private Lazy<ISplashScreen> _splashScreen;

        [Import(typeof(IThemeManager), AllowDefault = true)]
        private Lazy<IThemeManager> _themeManager;

        private ResourceDictionary _oemResources;
        private CompositionContainer _container;
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Passing null makes LoadOEMData fall back to App.OEMName, then to configuration.
        /// </summary>
        public Bootstrapper()
            : this(null)
        {
        }

        public Bootstrapper(string variantName)
        {
            _variantName = variantName;
            TelemetryProvider.Init(new ConnectTelemetryManager());
            TelemetryProvider.LogLevel = 5;
            // All startup work runs inside the constructor, so any startup exception is rethrown
            // out of new Bootstrapper().
            StartBootStrap();
        }

        private void StartBootStrap()
        {
            try
            {
                var startTime = DateTime.Now;
                var catalog = new DirectoryCatalog("Core");
                _container = new CompositionContainer(catalog);

                var batch = new CompositionBatch();
                // Exporting the container into itself lets composed parts import the
                // CompositionContainer.
                batch.AddExportedValue(_container);
                // Adding this object as a part is what fills the [Import] fields when Compose
                // runs.
                batch.AddPart(this);

                _container.Compose(batch);

                var loadExportsTime = DateTime.Now - startTime;

                // A false result means a named OEM dictionary was missing and LoadOEMData has
                // already reported it, so startup simply stops.
                if (!LoadOEMData())
                {
                    return;
                }

                if (_themeManager != null)
                {
                    _themeManager.Value.Initialise("Themes", "Default");
                }
                if (_appStartup != null)
                {
                    // A thread's Name can be set only once, so it is assigned only when still
                    // unnamed.
                    if (Thread.CurrentThread.Name == null)
                    {
                        Thread.CurrentThread.Name = "MainThread";
                    }

                    if (_splashScreen != null)
                    {
                        _splashScreen.Value.Show();
                    }
                    else
                    {
                        Log.Error("No splash screen found, continuing to pass control to the IApplicationStartup");
                    }

                    // The finally block shuts telemetry down only after Start returns.
                    _appStartup.Start();
                }
                else
                {
                    if (!App.SuppressErrors)
                    {
                        System.Windows.MessageBox.Show(SR.ErrorEngineMissing, SR.FatalError,
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and rethrown even when message boxes are suppressed.
                if (!App.SuppressErrors)
                {
                    System.Windows.MessageBox.Show(SR.ErrorStartup, SR.FatalError,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                Log.Fatal(e, SR.ErrorStartup);
                throw;
            }
            finally
            {
                TelemetryProvider.Shutdown();
            }
        }

        /// <summary>
        /// Lookup order is variant name, App.OEMName, the OEMName app setting, then the entry
        /// assembly name, then plain "OEM"; an entry assembly Foo.exe tries "OEM-Foo" first.
        /// </summary>
        private bool LoadOEMData()
        {
            var oemName = _variantName ?? App.OEMName;
            if (!string.IsNullOrEmpty(oemName))
            {
                _oemResources = _container.GetExportedValueOrDefault<ResourceDictionary>("OEM-" + oemName);
            }
            else
            {
                oemName = ConfigurationManager.AppSettings["OEMName"];
                if (!string.IsNullOrEmpty(oemName))
                {
                    _oemResources = _container.GetExportedValueOrDefault<ResourceDictionary>("OEM-" + oemName);
                }
                else
                {
                    var entryPointAssemblyName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
                    _oemResources = _container.GetExportedValueOrDefault<ResourceDictionary>("OEM-" + entryPointAssemblyName) ??
                                    _container.GetExportedValueOrDefault<ResourceDictionary>("OEM");
                }
            }

            if (_oemResources != null)
            {
                Application.Current.Resources.MergedDictionaries.Add(_oemResources);
            }
            else if (!string.IsNullOrEmpty(oemName))
            {
                if (!App.SuppressErrors)
                {
                    System.Windows.MessageBox.Show(SR.CantLoadOEMData, App.Name, System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error);
                }
                Log.Error("Failed to load OEM data for: " + oemName);
                return false;
            }
            return true;
        }
    }
}
