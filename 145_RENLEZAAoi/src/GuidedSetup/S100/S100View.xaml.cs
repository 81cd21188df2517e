/*
 * Hosts the S100 guided setup and keeps it in step with the connected drive. On initialisation the
 * bootstrapper sets up the Ninject kernel, the view model is bound and tab navigation events are
 * hooked. A stored flag lets later openings show all tabs at once. Drive mode, slot and
 * configuration changes lead either to Reload, which returns to the start tab, or to Reset, which
 * also restores parameter defaults, clears device settings and initialises again. The
 * _initializing flag keeps both from acting while initialisation itself raises events.
 */
using System;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using RENLEZA.Aoi.Configuration.S100;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Ninject.Bootstrapper.S100;
using RENLEZA.Aoi.Services.ChangeSlotModuleService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.TabNavigationService;
using Ninject;

namespace RENLEZA.Aoi.GuidedSetup.S100
{
    /// <summary>
    /// The S100 wizard, written after the H300 view. The S100 kernel binds no settings initializers and no settings
    /// import/export, so a reset starts again from the drive's values and no settings are carried over. The two
    /// setting keys are chosen (the tree gives none).
    /// </summary>
    public partial class S100View : ConnectViewBase, IConnectView
    {
        /// <summary>
        /// Device setting keys for the stored drive mode and the initialised flag; the text serves
        /// only as an identifier.
        /// </summary>
        private readonly string SettingNameDriveMode = "FDB0E949-1E5A-45E6-8AEF-F8192F722ED5";
        private readonly string SettingSystemInitialized = "471113ED-802C-4E49-9E75-20B70BD42402";
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        private bool _initializing;
        /// <summary>
        /// The drive mode last seen, compared in OnlineChanged to detect a mode change made while
        /// offline.
        /// </summary>
        private IMode _currentDriveMode;
        private ITabNavigationService _tabNavigationService;

        public S100View()
        {
            InitializeComponent();
        }

        public override void OnViewInitialised()
        {
            _bootstrapper.Initialize(this);
            InitialiseImp();
        }

        private void InitialiseImp()
        {
            try
            {
                // Set before any handler is hooked, since subscribing and binding can raise events
                // that would otherwise call Reset or Reload on a half-built view; the finally
                // block clears it even if a step throws.
                _initializing = true;

                _tabNavigationService = _bootstrapper.Kernel.Get<ITabNavigationService>();
                _bootstrapper.Kernel.Get<IDriveModeService>().DriveModeChangeCompleted
                    += DriveModeServiceOnDriveModeChangeCompleted;
                // The stored mode is read before the current one is written, so _currentDriveMode
                // starts from a mode saved earlier, or from the drive's mode when none is saved.
                _currentDriveMode = Settings.ReadDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode);
                Settings.WriteDeviceSetting(SettingNameDriveMode, ConnectDevice.Mode.ToString());
                // The welcome page changes the configuration once it has loaded the drive's defaults: the wizard
                // starts again from them.
                _bootstrapper.Kernel.Get<IHeliumConfiguration>().PropertyChanged += (sender, args) => Reset();
                // Removing the handler before adding it keeps a single subscription when
                // InitialiseImp runs again after Reset.
                _tabNavigationService.TabVisibilityCompletedHandler -= TabVisibilityCompleted;
                _tabNavigationService.TabVisibilityCompletedHandler += TabVisibilityCompleted;
                var viewModel = _bootstrapper.Kernel.Get<S100ViewModel>();
                viewModel.Initialize(CommandManager);
                DataContext = viewModel;
                // A missing setting reads as false, so on a fresh device SetTabVisibility is not
                // called here.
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
            // Acts only while offline and only when the mode differs from the one last seen; the
            // new mode is recorded first, so a repeated notification with the same mode does not
            // reload again.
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
            // A slot change made while the module change service reports a change in progress is
            // ignored.
            if (_bootstrapper.Kernel.Get<IChangeSlotModuleService>().SlotModuleChangeInProgress)
            {
                return;
            }

            Reload();
        }

        public override void OnDriveModeChanged()
        {
            base.OnDriveModeChanged();
            // Only offline mode changes reset here, and only when no drive mode service change is
            // running; otherwise the completion handler decides.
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
            // A successful change resets the wizard to the new mode's values; a failed one only
            // returns to the start tab.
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
        /// Once the pages after the welcome page are shown, later openings show them at once.
        /// </summary>
        private void TabVisibilityCompleted(object sender, EventArgs e)
        {
            Settings.WriteDeviceSetting(SettingSystemInitialized, true.ToString());
        }

        private void Reload()
        {
            if (_initializing)
            {
                return;
            }

            // Nothing is reloaded while a drive reset is running.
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

            _tabNavigationService.ResetTabs();
            _tabNavigationService.GoToStartTab();
            // The parameters are taken as a list first because the collection is cleared next;
            // each one returns to its default, and null entries are skipped.
            foreach (var p in Parameters.Cast<IParameter>().ToList())
            {
                p?.ToDefault();
            }

            Parameters.Clear();
            // Clearing all device settings also drops the stored drive mode and the initialised
            // flag, so InitialiseImp then starts as on a fresh device.
            Settings.ClearAllDeviceSettings();
            _bootstrapper.Initialize(this);
            InitialiseImp();
        }
    }
}
