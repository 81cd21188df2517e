/*
 * Hosts a guided-setup wizard that builds a Ninject kernel through the bootstrapper, binds a view
 * model from it and rebuilds the tabs when the device or its configuration changes. Two pieces of
 * shared state link the handlers: _initializing stops Reload and Reset while setup runs, and
 * _settingsToRestore carries settings from the start of a drive mode change to the next
 * SettingsInitializer call. Settings initializers run each time tab visibility completes. Project
 * initializers run only until the system-initialized flag is written. Online, slot and drive mode
 * changes lead to Reload, while an axis configuration change leads to a full Reset that rebuilds
 * the configuration and calls InitialiseImp again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.Shared;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.ChangeSlotModuleService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using Ninject;

namespace FenveZa.GuidedSetup.PlcControlledMotion
{
    public partial class PlcCmView : ConnectToolViewBase, IConnectView, ISelectionProvider, IConnectViewService, IConnectViewParameters
    {
        /// <summary>
        /// True only while InitialiseImp or the settings import inside Reset is running; Reload and
        /// Reset return early while it is set, so events raised during setup cannot reset the tabs.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// The drive mode the stored settings belong to; OnlineChanged compares it with the device
        /// mode, and SettingsInitializer updates it after a mode change has been restored.
        /// </summary>
        private IMode _currentDriveMode;
        private ITabNavigationService _tabNavigationService;
        private readonly Ninject.Bootstrapper _bootstrapper = new Ninject.Bootstrapper();
        private readonly string SettingNameDriveMode = "CT.Aoi.ViewModels.AoiViewModel._driveMode";
        /// <summary>
        /// Key of a boolean device setting; once it is true, ProjectInitializers is skipped and
        /// InitialiseImp makes the tabs visible straight away.
        /// </summary>
        private readonly string SettingSystemInitialized = "02F8A32F-E5F9-4091-B6CA-36E04ABE33AE";
        /// <summary>
        /// Key of a boolean device setting that limits the cyclic-data initializer to one run;
        /// Reset writes false so it runs again.
        /// </summary>
        private readonly string SettingCyclicDataInitialized = "0579F412-6ABE-469E-9D3C-F48B945B1003";
        /// <summary>
        /// Holds a settings export taken when a drive mode change starts; SettingsInitializer
        /// imports it and then clears it, so it is empty at all other times.
        /// </summary>
        private IDictionary<string, object> _settingsToRestore = new Dictionary<string, object>();

        public PlcCmView()
        {
            InitializeComponent();
        }

        public override void OnViewInitialised()
        {
            // The kernel has to exist before InitialiseImp, because that method resolves every
            // service from it.
            _bootstrapper.InitializeAll(this);
            InitialiseImp();
        }

        public override void OnViewClosed()
        {
            base.OnViewClosed();
            _bootstrapper?.Dispose();
        }

        private void InitialiseImp()
        {
            try
            {
                _initializing = true;
                // Kept in a field because Reload, Reset and the drive-mode handlers all need the
                // same navigation service.
                _tabNavigationService = _bootstrapper.Kernel.Get<ITabNavigationService>();

                var driveModeService = _bootstrapper.Kernel.Get<IDriveModeService>();
                driveModeService.DriveModeChanging += DriveModeServiceOnDriveModeChanging;
                driveModeService.DriveModeChangeCompleted += DriveModeServiceOnDriveModeChangeCompleted;

                // Falls back to the device's current mode when no mode has been stored yet.
                _currentDriveMode = Settings.ReadDeviceSetting<IMode>(SettingNameDriveMode, ConnectDevice.Mode);

                // Any property change on the axis configuration triggers a full Reset.
                _bootstrapper.Kernel.Get<IAxisConfiguration>().PropertyChanged += (sender, args) => Reset();

                // Removing the handler before adding it keeps SettingsInitializer attached only
                // once to the same service instance when Reset calls InitialiseImp again.
                _tabNavigationService.TabVisibilityCompletedHandler -= SettingsInitializer;
                _tabNavigationService.TabVisibilityCompletedHandler += SettingsInitializer;

                var viewModel = _bootstrapper.Kernel.Get<PlcCmViewModel>();
                viewModel.Initialize(CommandManager);
                DataContext = viewModel;

                // Tabs are made visible here only when the device setting says setup already ran.
                if (Settings.ReadDeviceSetting<bool>(SettingSystemInitialized, false))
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
            // The wizard reloads only on going offline with a device mode that differs from the
            // stored one, for example a stored OpenLoop and a device now in RfcS.
            if (!ConnectDevice.IsOnline && !ConnectDevice.Mode.Equals(_currentDriveMode))
            {
                Reload();
            }
        }

        public override void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
            base.OnSlotChanged(slotNumber, oldOption, newOption);

            // No reload happens while a slot module change is still in progress.
            if (_bootstrapper.Kernel.Get<IChangeSlotModuleService>().SlotModuleChangeInProgress)
            {
                return;
            }

            Reload();
        }

        private void DriveModeServiceOnDriveModeChanging(object sender, EventArgs e)
        {
            // The snapshot is taken before the switch so that SettingsInitializer can import it
            // after the mode change.
            _settingsToRestore = Settings.Export();
        }

        public override void OnDriveModeChanged()
        {
            base.OnDriveModeChanged();

            // Online devices are not reloaded here, and offline ones are not reloaded while the
            // service reports a drive mode change in progress.
            if (Device.IsOnline)
            {
                return;
            }

            if (!_bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeInProgress)
            {
                Reload();
            }
        }

        private void DriveModeServiceOnDriveModeChangeCompleted(object sender, DriveModeChangeCompletedEventArgs e)
        {
            // On success, modified parameters are committed and the current page is saved so the
            // user comes back to it after the tabs are rebuilt; on failure the wizard only reloads
            // to the start tab.
            if (e.Succeeded)
            {
                Parameters.CommitOnlyModified();
                IPageDescriptor currentPage = _tabNavigationService.SelectedTabItem.TabPageOrder;
                Reload();
                _tabNavigationService.SetTabVisibility();
                _tabNavigationService.GoToTab(currentPage);
                return;
            }

            Reload();
        }

        private void SettingsInitializer(object sender, EventArgs e)
        {
            // ToList forces the kernel to create every service monitor; the list itself is not
            // kept.
            _bootstrapper.Kernel.GetAll<IServiceMonitor>().ToList();

            foreach (var initializer in _bootstrapper.Kernel.GetAll<ISettingsInitializer>().Where(i => i.IsApplicable).ToList())
            {
                var initializerType = initializer.GetType();

                // The cyclic-data initializer is matched by type name and applied only while its
                // flag is false, after which the flag is set; every other applicable initializer
                // runs on each call.
                if (initializerType.Name == "CyclicDataSettingsInitializerRockwell" && !Settings.ReadDeviceSetting<bool>(SettingCyclicDataInitialized, false))
                {
                    initializer.Apply();
                    Settings.WriteDeviceSetting(SettingCyclicDataInitialized, true.ToString());
                }
                else if (initializerType.Name != "CyclicDataSettingsInitializerRockwell")
                {
                    initializer.Apply();
                }
            }

            ProjectInitializers();

            // After a drive mode change, the saved settings are restored, the new mode is stored
            // under the drive-mode key, and _currentDriveMode becomes the device mode entry whose
            // Value matches (null if none does).
            if (_settingsToRestore.Any())
            {
                Settings.Import(_settingsToRestore);
                _settingsToRestore.Clear();
                Settings.WriteDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode.ToString());
                _currentDriveMode = ConnectDevice.UnderlyingDevice.Modes.FirstOrDefault(m => m.Value == ConnectDevice.Mode.Value);
            }

            // Written last, so ProjectInitializers above still runs on the first pass.
            Settings.WriteDeviceSetting(SettingSystemInitialized, true.ToString());
        }

        private void ProjectInitializers()
        {
            // Project initializers run only while the system-initialized flag is false.
            if (Settings.ReadDeviceSetting<bool>(SettingSystemInitialized, false))
            {
                return;
            }

            foreach (var initializer in _bootstrapper.Kernel.GetAll<IProjectInitializer>().Where(i => i.IsApplicable).ToList())
            {
                initializer.Apply();
            }
        }

        /// <summary>
        /// Resets the tabs and goes back to the start tab. It does nothing during initialization or
        /// while a drive reset is in progress.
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

        /// <summary>
        /// Full rebuild: it exports settings, resets the tabs, puts parameters back to defaults,
        /// clears parameters and device settings, reinitializes configuration, re-imports the
        /// export, loads the modules that depend on configuration and runs InitialiseImp again.
        /// </summary>
        private void Reset()
        {
            if (_initializing)
            {
                return;
            }

            // The export has to come before ClearAllDeviceSettings wipes the settings.
            var exportedSettings = _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Export();

            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();

            foreach (var parameter in Parameters.Cast<IParameter>().ToList())
            {
                parameter?.ToDefault();
            }

            Parameters.Clear();
            Settings.ClearAllDeviceSettings();

            _bootstrapper.InitializeExcConfig(this);

            try
            {
                // With the flag set, Reset and Reload return early if the import raises events
                // that reach them.
                _initializing = true;
                _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Import(exportedSettings);
            }
            finally
            {
                _initializing = false;
            }

            _bootstrapper.LoadConfigurationDependentModules();
            InitialiseImp();
            // Written after the import so that false wins, and the cyclic-data initializer runs
            // again on the next SettingsInitializer call.
            Settings.WriteDeviceSetting(SettingCyclicDataInitialized, false.ToString());
        }
    }
}
