/*
 * Declares the H series guided setup: a descriptor that registers the view with the host and names
 * its title, category, supported devices, compatible modes and view type, plus the view itself.
 * The view builds a dependency container through a bootstrapper and binds a view model from it. It
 * handles device events either by reloading, which sends the tabs back to the start tab, or by
 * resetting, which clears parameters and device settings, rebuilds the container and imports the
 * settings it exported first. A stored flag records that the settings initializers have run, and
 * the _initializing flag blocks reloads and resets raised while initialisation or the import is
 * under way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.H300;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Ninject.Bootstrapper.H300;
using RENLEZA.Aoi.Services.ChangeSlotModuleService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.ViewModels;
using Ninject;

namespace RENLEZA.Aoi.GuidedSetup.H300
{
    /// <summary>
    /// Registration data the host reads to list and open this view; TheView ties it to H300View.
    /// </summary>
    [ConnectViewExport]
    public class H300Descriptor : IConnectViewDescriptor
    {
        public string Identifier => "FAC3B34A-026A-4562-A191-828366A884F8";
        public string Title => "Guided Setup";
        public string Tooltip => "Guided setup for H series HVAC drives.";
        public string Description => "Guided setup for H series HVAC drives.";
        public Uri ImageUri => FenveZa.Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");
        public ConnectViewCategory ViewCategory => ConnectViewCategory.CommissioningCategory;
        public int CategoryIndex => 10000;
        public int[] SupportedDevices => new[] { 0xA };
        /// <summary>
        /// Mode names the view declares itself compatible with.
        /// </summary>
        public IEnumerable<string> CompatibleModes => new List<string>() { "OpenLoop", "RfcS" };
        public ViewDataMode DataMode => ViewDataMode.UseParametersCollection;
        public Type TheView => typeof (H300View);
        /// <summary>
        /// Returns true for every configuration, so this member excludes no device.
        /// </summary>
        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig) => true;
        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.ViewDefault;
    }

    public partial class H300View : ConnectViewBase, IConnectView
    {
        /// <summary>
        /// Device-setting key for the drive mode saved last, compared with the device's mode in a
        /// later session.
        /// </summary>
        private readonly string SettingNameDriveMode = "1E604509-E709-41ED-9311-F794546740A6";
        /// <summary>
        /// Device-setting key for the flag recording that the settings initializers have run; it is
        /// stored as the text of true.
        /// </summary>
        private readonly string SettingSystemInitialized = "C4B1D1EF-726A-4C2B-A00E-340C1BF3061E";
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        /// <summary>
        /// Set during InitialiseImp and the import in Reset; Reload and Reset return early while it
        /// is true, so events they trigger cannot start a nested reset.
        /// </summary>
        private bool _initializing;
        private IMode _currentDriveMode;
        private ITabNavigationService _tabNavigationService;

        public H300View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bootstrapper must be initialised first, since InitialiseImp resolves every service
        /// from its kernel.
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
                // Takes the previously saved mode, or the current mode when none is stored, then
                // saves the current one. A difference makes the next offline OnlineChanged reload.
                _currentDriveMode = Settings.ReadDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode);
                Settings.WriteDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode.ToString());
                // Only a pump control type change resets the setup.
                _bootstrapper.Kernel.Get<IPumpConfiguration>().PropertyChanged += (sender, args) => {
                    if (Equals(args.PropertyName, nameof(IPumpConfiguration.CurrentPumpControlType)))
                    {
                        Reset();
                    }
                };
                // Remove-then-add keeps exactly one subscription when Reset runs InitialiseImp
                // again.
                _tabNavigationService.TabVisibilityCompletedHandler -= SettingsInitializer;
                _tabNavigationService.TabVisibilityCompletedHandler += SettingsInitializer;
                var viewModel = _bootstrapper.Kernel.Get<H300ViewModel>();
                viewModel.Initialize(CommandManager);
                DataContext = viewModel;
                // Tab visibility is applied here only after the initializers have stored their
                // flag.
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
        /// Offline and in a mode other than the remembered one: store the new mode, then reload. A
        /// repeat event with the same mode therefore does nothing.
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
            // Slot changes driven by the slot module change service do not reload the tabs.
            if (_bootstrapper.Kernel.Get<IChangeSlotModuleService>().SlotModuleChangeInProgress)
            {
                return;
            }

            Reload();
        }

        /// <summary>
        /// Online mode changes are ignored. Offline changes made outside the drive mode service
        /// reset at once, and changes made through it are handled by its completion event.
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
            // A successful mode change resets the setup; a failed one only reloads the tabs.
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
        /// Applies each applicable settings initializer and then marks the system initialized.
        /// Unlike the F600 view, it runs no project initializers.
        /// </summary>
        private void SettingsInitializer(object sender, EventArgs e)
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

            var alertMonitors = _bootstrapper.Kernel.GetAll<Monitors.ParameterMonitors.IParameterMonitor>().ToList();
            Settings.WriteDeviceSetting(SettingSystemInitialized, true.ToString());
        }

        /// <summary>
        /// Returns the tabs to their start state and first tab, keeping parameters and settings,
        /// unless initialisation or a drive reset is in progress.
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

            // Exported before clearing so the settings survive into the rebuilt container.
            var export = _bootstrapper.Kernel.Get<ISettingsProviderImportExport>().Export();
            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();
            // Every non-null parameter goes back to its default before the collection is emptied.
            foreach (var p in Parameters.Cast<IParameter>().ToList())
            {
                p?.ToDefault();
            }

            Parameters.Clear();
            Settings.ClearAllDeviceSettings();
            // The container is rebuilt after settings are cleared. The import runs with
            // _initializing set so that events it raises cannot re-enter Reset or Reload.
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

            // Resolves the services and view model again from the rebuilt kernel.
            InitialiseImp();
        }
    }
}
