/*
 * Hosts the F600 guided setup. The view builds its dependency container through a bootstrapper,
 * binds a view model taken from it, and handles device events in one of two ways. A reload sends
 * the tabs back to the start tab. A reset clears parameters and device settings, rebuilds the
 * container and imports the settings it exported first. A stored device-setting flag records
 * whether first-time initialisation has run, and the settings and project initializers run when
 * the tab navigation service reports that tab visibility is complete. The _initializing flag
 * blocks any reload or reset raised while initialisation or the settings import is under way.
 */
using Ninject;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Ninject.Bootstrapper.F600;
using RENLEZA.Aoi.Services.ChangeSlotModuleService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.GuidedSetup.F600
{
    public partial class F600View : ConnectViewBase, IConnectView
    {
        /// <summary>
        /// Device-setting key for the drive mode saved last, so a later session can compare it with
        /// the device's current mode.
        /// </summary>
        private readonly string SettingNameDriveMode = "6F79E4E1-DB70-4967-B9F1-4F85F53C599A";
        /// <summary>
        /// Device-setting key for the flag recording that the initializers have run; it is stored
        /// as the text of true.
        /// </summary>
        private readonly string SettingSystemInitialized = "DD52198A-F3CE-49CA-A3D9-1E244166DAD4";
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        /// <summary>
        /// True while InitialiseImp or the import inside Reset runs. Reload and Reset return early
        /// while it is set, so events raised by that work, such as a pump control type change,
        /// cannot start a nested reset.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Mode to compare against in OnlineChanged; it is first loaded from the saved setting.
        /// </summary>
        private IMode _currentDriveMode;
        private ITabNavigationService _tabNavigationService;

        public F600View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bootstrapper must be initialised before InitialiseImp, because every service and the
        /// view model are resolved from its kernel.
        /// </summary>
        public override void OnViewInitialised()
        {
            _bootstrapper.Initialize(this);
            InitialiseImp();
        }

        private void InitialiseImp()
        {
            try
            {
                _initializing = true;

                _tabNavigationService = _bootstrapper.Kernel.Get<ITabNavigationService>();
                _bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeCompleted
                    += DriveModeServiceOnDriveModeChangeCompleted;
                // Uses the mode saved by an earlier session, or the current mode if none is
                // stored, then saves the current mode. If the two differ, the next offline
                // OnlineChanged reloads.
                _currentDriveMode = Settings.ReadDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode);
                Settings.WriteDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode.ToString());
                // Only a change of the pump control type resets the setup; other property changes
                // are ignored.
                _bootstrapper.Kernel.Get<IPumpConfiguration>().PropertyChanged += (sender, args) => {
                    if (Equals(args.PropertyName, nameof(IPumpConfiguration.CurrentPumpControlType)))
                    {
                        Reset();
                    }
                };
                // Removing the handler before adding it keeps one subscription when InitialiseImp
                // runs again from Reset, so one completion event does not run the initializers
                // twice.
                _tabNavigationService.TabVisibilityCompletedHandler -= SettingsInitializer;
                _tabNavigationService.TabVisibilityCompletedHandler += SettingsInitializer;
                var viewModel = _bootstrapper.Kernel.Get<F600ViewModel>();
                viewModel.Initialize(CommandManager);
                DataContext = viewModel;
                // Tab visibility is applied here only once the initialized flag is stored; on a
                // first run it is left unset at this point.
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

        /// <summary>
        /// Reloads only when the device is offline and its mode differs from the remembered one.
        /// The new mode is stored first, so a repeat event with the same mode does nothing.
        /// </summary>
        public override void OnlineChanged()
        {
            if (!ConnectDevice.IsOnline &&
                !ConnectDevice.Mode.Equals(_currentDriveMode))
            {
                _currentDriveMode = ConnectDevice.Mode;
                Reload();
            }
        }

        public override void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
            base.OnSlotChanged(slotNumber, oldOption, newOption);
            // While the slot module change service reports a change in progress, the tabs are left
            // as they are.
            if (_bootstrapper.Kernel.Get<IChangeSlotModuleService>().SlotModuleChangeInProgress)
            {
                return;
            }

            Reload();
        }

        /// <summary>
        /// Mode changes while online are ignored. Offline changes made outside the drive mode
        /// service reset at once, while changes made through that service wait for its completion
        /// event.
        /// </summary>
        public override void OnDriveModeChanged()
        {
            base.OnDriveModeChanged();
            if (Device.IsOnline)
            {
                return;
            }

            if (!_bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeInProgress)
            {
                Reset();
            }
        }

        private void DriveModeServiceOnDriveModeChangeCompleted(object sender, DriveModeChangeCompletedEventArgs e)
        {
            // Success resets the setup for the new mode; failure only returns the tabs to the
            // start tab.
            if (e.Succeeded)
            {
                Reset();
            }
            else
            {
                Reload();
            }
        }

        /// <summary>
        /// Runs each applicable settings initializer, then the project initializers, and writes the
        /// initialized flag last. ProjectInitializers reads that flag, so writing it earlier would
        /// skip them on the first pass.
        /// </summary>
        private void SettingsInitializer(object sender, System.EventArgs e)
        {
            var alertTriggers = _bootstrapper.Kernel.GetAll<Monitors.ServiceMonitors.IServiceMonitor>().ToList();

            foreach (
                var settingsInitializer in
                    _bootstrapper.Kernel.GetAll<Initializers.SettingsInitializers.ISettingsInitializer>()
                        .Where(i => i.IsApplicable)
                        .ToList())
            {
                settingsInitializer.Apply();
            }

            ProjectInitializers();

            var alertMonitors = _bootstrapper.Kernel.GetAll<Monitors.ParameterMonitors.IParameterMonitor>().ToList();
            Settings.WriteDeviceSetting(SettingSystemInitialized, true.ToString());
        }

        private void ProjectInitializers()
        {
            // Project initializers run only while the flag is still false, so they run once unless
            // the device settings are cleared.
            if (!Settings.ReadDeviceSetting(SettingSystemInitialized, false))
            {
                foreach (
                    var projectInitializers in
                        _bootstrapper.Kernel.GetAll<Initializers.ProjectInitializers.IProjectInitializer>()
                            .Where(i => i.IsApplicable)
                            .ToList())
                {
                    projectInitializers.Apply();
                }
            }
        }

        /// <summary>
        /// Lighter than Reset: it returns the tabs to their start state and first tab without
        /// touching parameters or settings, and does nothing during initialisation or a drive
        /// reset.
        /// </summary>
        private void Reload()
        {
            if (_initializing)
            {
                return;
            }

            if (_bootstrapper.Kernel.Get<IDriveResetService>().DriveResetInProgress)
            {
                return;
            }

            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();
        }

        private void Reset()
        {
            if (_initializing)
            {
                return;
            }

            // Settings are exported before anything is cleared so they can be imported into the
            // rebuilt container below.
            var export = _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Export();
            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();
            // Each parameter is set to its default before the collection is cleared; null entries
            // are skipped.
            foreach (var p in Parameters.Cast<IParameter>().ToList())
            {
                p?.ToDefault();
            }

            Parameters.Clear();
            Settings.ClearAllDeviceSettings();
            // The container is rebuilt after settings are cleared. The import runs with
            // _initializing set, so property changes it raises cannot call Reset or Reload again.
            _bootstrapper.Initialize(this);
            try
            {
                _initializing = true;
                _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Import(export);
            }
            finally
            {
                _initializing = false;
            }

            // Resolves the services and the view model again from the rebuilt kernel, as on first
            // load.
            InitialiseImp();
        }
    }
}
