/*
 * Hosts the PlcCm guided setup view. When the host initialises it, the bootstrapper's Ninject
 * kernel supplies the tab navigation, drive mode and configuration services and the view model,
 * and the view wires their events. Host callbacks for going online, slot changes and drive mode
 * changes end in Reload, which resets the tabs and returns to the start tab. A drive mode change
 * is bracketed: settings are exported when it starts and imported back once tab visibility
 * completes. A change to the axis configuration triggers Reset, which rebuilds parameters,
 * settings and modules and then reruns the initialisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Initializers.ProjectInitializers;
using RENLEZA.Aoi.Initializers.SettingsInitializers;
using RENLEZA.Aoi.Monitors.ServiceMonitors;
using RENLEZA.Aoi.Ninject.Bootstrapper.PlcCm;
using RENLEZA.Aoi.Services.ChangeSlotModuleService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Views;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using Ninject;

namespace RENLEZA.Aoi.GuidedSetup.PlcCm
{
    public partial class PlcCmView : IConnectView
    {
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        /// <summary>
        /// Set while InitialiseImp or the settings import in Reset runs, so that any Reload or
        /// Reset triggered by events raised meanwhile returns at once.
        /// </summary>
        private bool _initializing;
        private IMode _currentDriveMode;
        private readonly string SettingNameDriveMode = "CT.Aoi.ViewModels.AoiViewModel._driveMode";
        private readonly string SettingSystemInitialized = "02F8A32F-E5F9-4091-B6CA-36E04ABE33AE";
        /// <summary>
        /// Filled from Settings.Export when a drive mode change starts, then consumed and cleared
        /// by SettingsInitializer; while it is empty the restore step is skipped.
        /// </summary>
        private IDictionary<string, object> _settingsToRestore = new Dictionary<string, object>();
        private ITabNavigationService _tabNavigationService;


        public PlcCmView()
        {
            InitializeComponent();
        }

        public override void OnViewInitialised()
        {
            _bootstrapper.InitializeAll(this);
            InitialiseImp();
        }

        private void InitialiseImp()
        {
            try
            {
                _initializing = true;

                _tabNavigationService = _bootstrapper.Kernel.Get<ITabNavigationService>();

                var ds = _bootstrapper.Kernel.Get<IDriveModeService>();
                ds.DriveModeChanging += DriveModeServiceOnDriveModeChanging;
                ds.DriveModeChangeCompleted += DriveModeServiceOnDriveModeChangeCompleted;
                // Caches the drive mode saved in device settings, falling back to the device's
                // current mode; OnlineChanged compares against this value to detect a mode change.
                _currentDriveMode = Settings.ReadDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode);

                var axisConfiguration = _bootstrapper.Kernel.Get<Configuration.PlcCm.IAxisConfiguration>();
                // Any property change on the axis configuration rebuilds the whole view through
                // Reset.
                axisConfiguration.PropertyChanged += (sender, args) => Reset();

                // Removing before adding keeps a single subscription when Reset calls
                // InitialiseImp again.
                _tabNavigationService.TabVisibilityCompletedHandler -= SettingsInitializer;
                _tabNavigationService.TabVisibilityCompletedHandler += SettingsInitializer;

                var vm = _bootstrapper.Kernel.Get<PlcCmViewModel>();
                vm.Initialize(CommandManager);
                DataContext = vm;

                // Tab visibility is computed straight away only once a previous restore has
                // written the system-initialised flag.
                if (Settings.ReadDeviceSetting(SettingSystemInitialized, false))
                {
                    _tabNavigationService.SetTabVisibility();
                }
            }
            finally
            {
                _initializing = false;
            }
        }

        public override void OnlineChanged()
        {
            // Reloads only when the device is offline and its mode differs from the cached one.
            if (!ConnectDevice.IsOnline && !ConnectDevice.Mode.Equals(_currentDriveMode)) Reload();
        }

        public override void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
            base.OnSlotChanged(slotNumber, oldOption, newOption);
            // While a slot module change is in progress, the reload is skipped.
            if (_bootstrapper.Kernel.Get<IChangeSlotModuleService>().SlotModuleChangeInProgress)
                return;
            Reload();
        }

        private void DriveModeServiceOnDriveModeChanging(object sender, EventArgs e)
        {
            _settingsToRestore = Settings.Export();
        }

        public override void OnDriveModeChanged()
        {
            base.OnDriveModeChanged();

            // Online devices are left alone, and while a drive mode change is in progress the
            // completion handler reloads instead.
            if (Device.IsOnline) return;
            if (!_bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeInProgress) Reload();
        }

        private void DriveModeServiceOnDriveModeChangeCompleted(object sender, Events.DriveModeChangeCompletedEventArgs e)
        {
            if (e.Succeeded)
            {
                // The current tab's order is captured before Reload sends navigation to the start
                // tab, so that once visibility is recomputed the user lands back on the same tab.
                Parameters.CommitOnlyModified();
                var lastTab = _tabNavigationService.SelectedTabItem.TabPageOrder;
                Reload();
                _tabNavigationService.SetTabVisibility();
                _tabNavigationService.GoToTab(lastTab);
            }
            else
            {
                Reload();
            }
        }

        private void SettingsInitializer(object sender, EventArgs e)
        {
            var monitors = _bootstrapper.Kernel.GetAll<IServiceMonitor>().ToList();

            // Every applicable settings initializer runs, then the project initializers, before
            // any saved settings are imported over them.
            foreach (var settingsInitializer in _bootstrapper.Kernel.GetAll<ISettingsInitializer>().Where(i => i.IsApplicable).ToList())
            {
                settingsInitializer.Apply();
            }

            ProjectInitializers();

            // With nothing captured from a drive mode change, both the restore and the initialised
            // flag are skipped.
            if (!_settingsToRestore.Any()) return;

            Settings.Import(_settingsToRestore);
            _settingsToRestore.Clear();
            Settings.WriteDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode.ToString());
            // The cached mode becomes the underlying device's mode whose Value matches the current
            // mode, or null if none matches.
            _currentDriveMode = ConnectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == ConnectDevice.Mode.Value);

            // the devices settings have been restored so we say the system has been initialised
            Settings.WriteDeviceSetting(SettingSystemInitialized, true.ToString());

        }

        private void ProjectInitializers()
        {
            // Project initializers run only while the system-initialised flag is still false.
            if (!Settings.ReadDeviceSetting(SettingSystemInitialized, false))
            {
                foreach (var projectInitializer in _bootstrapper.Kernel.GetAll<IProjectInitializer>().Where(i => i.IsApplicable).ToList())
                {
                    projectInitializer.Apply();
                }
            }
        }

        private void Reload()
        {
            if (_initializing) return;
            if (_bootstrapper.Kernel.Get<IDriveResetService>().DriveResetInProgress) return;
            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();
        }

        private void Reset()
        {
            if (_initializing) return;

            // Configuration settings are exported before anything is cleared, so they can be
            // imported back once the configuration is rebuilt.
            var settings = _bootstrapper.Kernel.Get<Configuration.ISettingsProviderImportExport>().Export();

            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();

            // Iterates a snapshot, and the null-conditional call skips null entries; each
            // parameter returns to its default before the collection and the device settings are
            // cleared.
            foreach (var parameter in Parameters.Cast<FenveZa.Parameters.IParameter>().ToList())
            {
                parameter?.ToDefault();
            }
            Parameters.Clear();
            Settings.ClearAllDeviceSettings();
            _bootstrapper.InitializeExcConfig(this);

            try
            {
                // The import may raise property changes, including on the axis configuration; the
                // flag makes any Reset or Reload they trigger return at once.
                _initializing = true;
                _bootstrapper.Kernel.Get<Configuration.ISettingsProviderImportExport>().Import(settings);
            }
            finally
            {
                _initializing = false;
            }

            // Configuration-dependent modules are loaded only after the import; InitialiseImp then
            // runs again to rewire events and set the DataContext.
            _bootstrapper.LoadConfigurationDependentModules();

            InitialiseImp();
        }
    }
}
