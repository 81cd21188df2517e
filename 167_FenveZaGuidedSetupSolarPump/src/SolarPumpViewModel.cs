/*
 * Provides the bindable state for the solar pump guided setup. From the connected device's
 * firmware version and two polled firmware parameters it derives three flags and a warning text,
 * and rechecks them whenever those parameters change. Initialize builds the command lists that
 * start a firmware transfer, upload parameters or enter demo mode, and passes next/previous
 * navigation through to the tab service. A device setting records that a transfer was started; an
 * instance created later with that setting true waits for two updates of the time parameter, then
 * uploads parameters, clears the setting and takes the device offline.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.ViewModels;

using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Fields.SolarPump;
using FenveZa.GuidedSetup.SolarPump.Initializers.SettingsInitializers;

using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

using System;
using System.Collections.Generic;
using Microsoft.Expression.Interactivity.Core;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.Common.Utils;
using System.IO;
using FenveZa.GuidedSetup.SolarPump.Enums;

namespace FenveZa.GuidedSetup.SolarPump
{
    /// <summary>
    /// Provides functionality to aid in the UI logic for the SolarPump
    /// </summary>
    public class SolarPumpViewModel : BindableBase
    {
        #region Private field members

        // Tab navigation service
        private readonly ITabNavigationService _tabNavigationService;
        /// <summary>
        /// Backs IsValidFirmware; set through the property so a change raises a notification,
        /// except in DemoMode which raises it by hand.
        /// </summary>
        private bool _isValidFirmware;
        /// <summary>
        /// Backs IsFirmwareDownloadApplicable; DemoMode writes it directly to false and then
        /// notifies.
        /// </summary>
        private bool _isFirmwareDownloadApplicable;
        /// <summary>
        /// Backs IsFirmwareVersionZero; also passed to GetTextForTarget, where true makes
        /// WrongFirmwareMessageText null.
        /// </summary>
        private bool _isFirmwareVersionZero;
        private readonly IParameter _firmwareParameter;
        private readonly IParameter _powerFirmwareParameter;
        private readonly IConnectDevice _device;
        private readonly IConnectCommandManager _connectCommandManager;
        private readonly IParameter _timeParameter;
        /// <summary>
        /// True while a firmware transfer is being tracked; loaded from the device setting in the
        /// constructor, set by DownloadFirmwareToDrive and cleared by the time handler.
        /// </summary>
        private bool _firmwareDownload;
        /// <summary>
        /// Counts time parameter updates seen after a tracked transfer; the upload runs on the
        /// second one, so the first update after reconnecting is skipped.
        /// </summary>
        private int _firmwareDownloadedTimeCount;
        /// <summary>
        /// Key of the per-device setting that keeps the transfer flag between instances; it is
        /// written as the text of a bool and read back with false as the default.
        /// </summary>
        private readonly string _firmwareDownloadStore = "173F2EDE-8363-45F2-A093-3BC38053B72F";
        private readonly ISettingsProvider _settingsProvider;
        private readonly ISolarPumpConfiguration _pumpConfiguration;

        #region Firmware versions
        
        /// <summary>
        /// Compared against the device firmware version: at or above it, the Commander control
        /// image and warning text of the newer line are chosen.
        /// </summary>
        private const int ComCv2DetectUserFirmware = 1110000; // Product supported if com cv2 has wizard. V1.11.00
        /// <summary>
        /// Compared against the power firmware parameter (11, 35) when picking one of the four
        /// power images for the Commander products.
        /// </summary>
        private const int ComCv2DetectPowerFirmware = 1110000; // Supported if com cv2 parameter registers are polled V1.11.00
        /// <summary>
        /// A Commander firmware version at or above this passes IsFirmwareSupportedCheck; for
        /// example 1110204 passes and 1110203 does not.
        /// </summary>
        private const int ComCv2MinUserFirmware = 1110204; // CV3 product supported on this version onwards V1.11.02.04 0332
        /// <summary>
        /// Matched by equality, not as a minimum: only exactly 1060598 passes as an older supported
        /// Commander version.
        /// </summary>
        private const int ComCv1MinUserFirmware = 1060598; // CV1 product supported on this version onwards V1.06.05.98 0325

        /// <summary>
        /// Minimum device firmware version for the product with classifier 771; below it, only a
        /// control image is sent and the user firmware warning is shown.
        /// </summary>
        private const int ComCpmMinUserFirmware = 4000506; //  CPM min user firmware to detect CPM product type 04.00.05.06
        /// <summary>
        /// Power firmware minimum when parameter (11, 66) reads 1; DownloadFirmwareToDrive also
        /// uses it as the threshold whatever (11, 66) reads.
        /// </summary>
        private const int ComCpmMinPowerFirmware = 4000604; // CPM min power firmware to detect CPM product type 04.00.06.04
        /// <summary>
        /// Power firmware minimum that IsFirmwareSupportedCheck and GetTextForTarget use when
        /// parameter (11, 66) is not 1.
        /// </summary>
        private const int ComCpmMinLargePowerFirmware = 4000556; // CPM Large power firmware to detect CPM product type 04.00.05.56

        /// <summary>
        /// For the classifiers 5, 1 and 2, a firmware version at or above this makes download
        /// applicable and selects the firmware message instead of the drive message.
        /// </summary>
        private const int UniMv2DetectFirmware = 1540000; // Supported if unim v2 has wizard. 01.54.00
        /// <summary>
        /// For the classifiers 5, 1 and 2, the minimum firmware version that counts as supported;
        /// for example 1540000 allows a download but is still not valid.
        /// </summary>
        private const int UniMv2MinPowerFirmware = 1580000; // Min power firmware to detect UniM product type 01.58.00
        #endregion

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SolarPumpViewModel"/> class.
        /// </summary>
        /// <param name="errorDisplayViewModelFactory">Factory to create a new instance of IErrorDisplayViewModel.</param>
        /// <param name="tabNavigationService">The tab navigation service.</param>
        /// <param name="device">The device.</param>
        /// <param name="monitoredParameterRepository">Monitored parameter repository to fetch parameter values based on the type.</param>
        /// <param name="connectCommandManager">Connect command manager configured to this instance of connect.</param>
        /// <param name="settingsProvider">Provides setting based on the connect instance to store or retrieve settings.</param>
        /// <param name="pumpConfiguration">Provides access to the current solar pump configuration</param>
        public SolarPumpViewModel(
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory,
            ITabNavigationService tabNavigationService,
            IConnectDevice device,
            IMonitoredParameterRepository monitoredParameterRepository,
            IConnectCommandManager connectCommandManager,
            ISettingsProvider settingsProvider,
            ISolarPumpConfiguration pumpConfiguration)
        {
            // Importing and initializing TabNavigationService
            _tabNavigationService = tabNavigationService;
            _pumpConfiguration = pumpConfiguration;
            _device = device;
            _connectCommandManager = connectCommandManager;
            _settingsProvider = settingsProvider;

            // Removing the handler before adding it keeps a single subscription if this code runs
            // again for the same instance.
            _tabNavigationService.PropertyChanged -= TabNavigationServiceOnPropertyChanged;
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;

            this.ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();

            // Assigning
            this.CommandNext = _tabNavigationService.CommandNext;
            this.CommandPrevious = _tabNavigationService.CommandPrevious;

            // Computes the initial flags through the setters; a later change to the firmware
            // parameters recomputes them in the handlers below.
            IsValidFirmware = IsFirmwareSupportedCheck(device);
            IsFirmwareDownloadApplicable = IsFirmwareDownloadSupportedCheck(device);
            IsFirmwareVersionZero = IsFirmwareVersionZeroCheck(device);

            // Firmware version for wrong firmware pop up window
            _firmwareParameter = monitoredParameterRepository.Parameter(SolarPumpField.SoftwareVersion);
            // The repository can return null for this field; in that case none of the firmware
            // flags are recomputed after construction.
            if (_firmwareParameter != null)
            {
                _firmwareParameter.PropertyChanged -= FirmwareParameterOnPropertyChanged;
                _firmwareParameter.PropertyChanged += FirmwareParameterOnPropertyChanged;
            }

            // The power firmware parameter is fetched only for classifier 771, so for other
            // products _powerFirmwareParameter stays null.
            if (_device.Classifier.IsOneOf(771)) // Commander C
            {
                _powerFirmwareParameter = monitoredParameterRepository.Parameter(SolarPumpField.PowerSoftwareVersion);

                // The power handler is hooked only when both parameters exist, because it
                // recomputes the same checks that read the main firmware version.
                if (_firmwareParameter != null && _powerFirmwareParameter != null)
                {
                    _powerFirmwareParameter.PropertyChanged -= PowerFirmwareParameterOnPropertyChanged;
                    _powerFirmwareParameter.PropertyChanged += PowerFirmwareParameterOnPropertyChanged;
                }
            }

            // Reads back the flag DownloadFirmwareToDrive stored, so an instance created after a
            // transfer was started resumes the post-transfer steps.
            _firmwareDownload = _settingsProvider.ReadDeviceSetting(_firmwareDownloadStore, false);

            if (_firmwareDownload) // only update if we're using the on-line firmware wizard
            {
                _timeParameter = monitoredParameterRepository.Parameter(SolarPumpField.Time);
                // Without a time parameter the post-transfer upload never fires, and the stored
                // flag stays true until a transfer is started again.
                if (_timeParameter != null && _firmwareDownload)
                {
                    _timeParameter.PropertyChanged += TimeParameterOnPropertyChanged;
                }
            }

            // If in demo mode then you should go straight to the parameter upload screen
            if (_pumpConfiguration.CurrentDemoMode == DemoModeType.DemoMode)
            {
                // Runs before Initialize, so demo mode clears the download-related flags as soon
                // as the view model exists.
                this.DemoMode();
            }
        }

        /// <summary>
        /// Each change notification from the time parameter advances the post-transfer counter; the
        /// handler ignores every notification once the flag is cleared.
        /// </summary>
        private void TimeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {            
            if (_firmwareDownload)
            {
                _firmwareDownloadedTimeCount++; // firmware download slows down the drive so some variable might not have been polled
                // On the second notification it uploads parameters, clears and persists the flag,
                // takes the device offline, and stops both the subscription and the monitoring so
                // the work runs once.
                if (_firmwareDownloadedTimeCount >= 2)
                {
                    UploadParametersFromDrive();
                    _firmwareDownload = false;
                    // Writing false here keeps the next instance for this device from repeating
                    // the post-transfer upload.
                    _settingsProvider.WriteDeviceSetting(_firmwareDownloadStore, _firmwareDownload.ToString());
                    _device.GoOffline(OfflineAction.RemainOffline);
                    _timeParameter.PropertyChanged -= TimeParameterOnPropertyChanged;
                    // Monitoring is turned off with this view model as the owner key, matching the
                    // instance that subscribed above.
                    _timeParameter.SetMonitoring(this, false);
                    SolarPump.ApplyCustomMenu(_device);
                    ApplicationDefaultSettingsInitializer.ApplyModeBasedDefaults(_device, _pumpConfiguration);                    
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the start flow items.
        /// </summary>
        /// <value>The start flow items.</value>
        public FlowCollection StartFlowItems { get; private set; }

        /// <summary>
        /// Gets the presentation flow items.
        /// </summary>
        /// <value>The presentation flow items.</value>
        public FlowCollection UploadFlowItems { get; private set; }
       
        #endregion

        #region Methods
        
        #region Initialization

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="commandManager">The command manager.</param>
        public void Initialize(IConnectCommandManager commandManager)
        {
            // Initialize tab views
            this._tabNavigationService.Initialize();

            // Both collections stay null until Initialize runs, so bindings to them show nothing
            // before then.
            this.StartFlowItems = new FlowCollection
            {
                new CommandFlowItem(
                        Properties.Resources.SummaryViewModel_Download_firmware_to_the_drive_Title,
                        Properties.Resources.SummaryViewModel_Download_firmware_to_the_drive_Description,
                        new ActionCommand(StartOnlineProcess),
                        Properties.Resources.SummaryViewModel_Download_firmware_to_the_drive_Caption,
                        new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/FirmwareTransferCommand.png"))),
            };

            // The two upload-screen entries have empty titles and descriptions; only the caption
            // and image tell them apart.
            this.UploadFlowItems = new FlowCollection
            {
                new CommandFlowItem(
                        string.Empty,
                        string.Empty,
                        new ActionCommand(UploadParametersFromDrive),
                        Properties.Resources.SolarPumpViewModel_UploadButtonCaption,
                        new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Upload.png"))),
                new CommandFlowItem(
                        string.Empty,
                        string.Empty,
                        new ActionCommand(DemoMode),
                        Properties.Resources.SolarPumpViewModel_DemoModeButtonCaption,
                        new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/DemoMode.png"))),
            };
        }

        /// <summary>
        /// Marks the shared configuration as demo mode, which the constructor also checks, and
        /// hides the download and zero-version states.
        /// </summary>
        private void DemoMode()
        {
            _pumpConfiguration.CurrentDemoMode = DemoModeType.DemoMode;
            // The backing fields are written directly, bypassing the setters, so the notifications
            // below are raised by hand; IsValidFirmware is notified without changing its value.
            _isFirmwareDownloadApplicable = false;
            _isFirmwareVersionZero = false;
            RaisePropertyChanged(nameof(IsFirmwareVersionZero));
            RaisePropertyChanged(nameof(IsFirmwareDownloadApplicable));
            RaisePropertyChanged(nameof(IsValidFirmware));
        }

        /// <summary>
        /// Makes sure the device is online before the transfer; when it is offline the transfer
        /// runs from the online-transition callback instead.
        /// </summary>
        private void StartOnlineProcess()
        {
            if (this._device.IsOnline)
            {
                this.DownloadFirmwareToDrive();
            }
            else 
            {
                // The transfer starts only when the online transition completes, so the parameters
                // read for image selection come from a live device.
                this._device.GoOnline(OnlineMismatchAction.WarnUser, true, onlineTransitionComplete: this.DownloadFirmwareToDrive);
            }
            
        }

        /// <summary>
        /// Looks up the upload command by name and runs it against the underlying device, then
        /// applies the custom menu and mode-based defaults.
        /// </summary>
        private void UploadParametersFromDrive()
        {
            var command = _connectCommandManager.GetCommandByName("UploadValuesToProjectDriveCommand");

            // If no command with this name is registered, the upload is skipped but the menu and
            // defaults are still applied.
            command?.Execute(_device.UnderlyingDevice);

            SolarPump.ApplyCustomMenu(_device);
            ApplicationDefaultSettingsInitializer.ApplyModeBasedDefaults(_device, _pumpConfiguration);            
        }
        /// <summary>
        /// Builds the argument dictionary for the named transfer command: "drive" is always set,
        /// and at most one control image path and one power image path are added depending on
        /// classifier and firmware values.
        /// </summary>
        private void DownloadFirmwareToDrive()
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();

            int[] uniProducts = new[] { 5, 1, 2 };
            int[] comProducts = new[] { 265, 264 };
            int[] cpmProducts = new[] { 771 };

            // Null propagation covers the whole chain, so a missing underlying device makes this
            // false and selects the large power image in the branch with classifier 771.
            bool normalPower = _device.UnderlyingDevice?.Parameter(11, 66).GetValue().AsInt == 1;
            
            arguments.Add(
                            "drive",
                            _device.UnderlyingDevice
                     );

            // The classifier groups are tested in order; a device in none of them gets only the
            // "drive" entry.
            if (_device.Classifier.IsOneOf(uniProducts))
            {
                arguments.Add(
                            "control_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Unidrive M\Unidrive V01590100 M600 M70x M88x.ctfirmware")
                        );
            }
            else if (_device.Classifier.IsOneOf(comProducts))
            {
                // Lifted comparisons on a null version give false, so a missing underlying device
                // is treated as the older line.
                bool ifCommCv2Detected = _device.UnderlyingDevice?.FirmwareVersion >= ComCv2DetectUserFirmware;
                // Reads the power firmware parameter (11, 35); at 1110000 or more the newer pair
                // of power images is used.
                bool ifPowerCv2Detected = _device.UnderlyingDevice?.Parameter(11, 35).GetValue().AsInt >= ComCv2DetectPowerFirmware;
                bool ifNewer = _device.UnderlyingDevice?.Parameter(11, 66).GetValue().AsInt == 1;

                // The four branches pair the version line with classifier 264 or 265 to pick one
                // control image; each combination matches exactly one branch.
                if (ifCommCv2Detected && _device.Classifier.IsOneOf(264)) // Comms C200 (Size 1-4)
                {
                        arguments.Add(
                            "control_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\Commander 01110304 0326 C200 Release.img")
                        );
                }
                else if (ifCommCv2Detected && _device.Classifier.IsOneOf(265)) // Comms C300 (Size 5-9)
                {
                        arguments.Add(
                            "control_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\Commander 01110304 0326 C300 Release.img")
                        );
                }
                else if (!ifCommCv2Detected && _device.Classifier.IsOneOf(264))
                {
                    arguments.Add(
                            "control_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\Commander 01060598 0325 C200 Release.img")
                        );
                }
                else if (!ifCommCv2Detected && _device.Classifier.IsOneOf(265))
                {
                    arguments.Add(
                            "control_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\Commander 01060598 0325 C300 Release.img")
                        );
                }

                // The power image is chosen from the version check and parameter (11, 66); for
                // example power 1110106 with (11, 66) = 1 gives the first image, and power 1100000
                // with (11, 66) = 0 gives the last.
                if (ifPowerCv2Detected && ifNewer) // 3 Phase (Sizes 1-6) )
                {
                    arguments.Add(
                            "power_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\PowerNormal_V01110106.img")
                        );
                }
                else if (ifPowerCv2Detected && !ifNewer)  // Large (Size 7-9) 
                {
                    arguments.Add(
                            "power_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\PowerLarge_V01110158.img")
                        );
                }
                else if (!ifPowerCv2Detected && ifNewer)
                {
                    arguments.Add(
                            "power_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\PowerNormal_V01100106.img")
                        );
                }
                else if (!ifPowerCv2Detected && !ifNewer)
                {
                    arguments.Add(
                            "power_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\PowerLarge_V01100158.img")
                        );
                }
            } 
            else if (_device.Classifier.IsOneOf(cpmProducts))
            {                
                // Control firmware is checked before power firmware: when the device version is
                // below 4000506, only the control image is sent.
                bool ifCpmUserFirmwareDetected = _device.UnderlyingDevice?.FirmwareVersion >= ComCpmMinUserFirmware;
                bool ifCpmPowerFirmwareDetected = _device.UnderlyingDevice?.Parameter(11, 35).Value.AsInt >= ComCpmMinPowerFirmware;

                // Example: version 4000600 and power 4000560 with normalPower false: the control
                // check passes, 4000560 is below 4000604, so the large power image is added.
                if (!ifCpmUserFirmwareDetected)
                {
                    arguments.Add("control_firmware_path",
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\C300PM-User-04000506.img")
                    );
                }
                else if (!ifCpmPowerFirmwareDetected)
                {
                    // Parameter (11, 66) reading 1 selects the normal power image; any other value
                    // or a missing device selects the large one.
                    if (normalPower)
                    {
                        arguments.Add(
                            "power_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\C300PM-PowerNormal-04000604.img")
                        );
                    }
                    else
                    {
                        arguments.Add(
                            "power_firmware_path",
                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"FenveZa\Solar Pump Solution\Commander C\C300PM-PowerLarge-04000654.img")
                        );
                    }
                }
            }

            // The flag is set and stored before the command runs, so the setting is already true
            // when a later instance reads it.
            _firmwareDownload = true;

            // Stored as the text of the bool, under the same key the constructor reads.
            _settingsProvider.WriteDeviceSetting(_firmwareDownloadStore, _firmwareDownload.ToString());

            if (arguments.Count > 0)
            {
                var command = _connectCommandManager
                .GetCommandByName("FirmwareTransferCommand");

                // A missing command is skipped without error, but the stored flag stays true.
                command?.Execute(arguments);
            }
        }
        #endregion
       

        /// <summary>
        /// On firmware version change get the new firmware version
        /// </summary>
        private void FirmwareParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the value trigger a recheck; other property notifications from the
            // parameter are ignored.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {                
                IsFirmwareVersionZero = IsFirmwareVersionZeroCheck(_device);
                IsValidFirmware = IsFirmwareSupportedCheck(_device);
                IsFirmwareDownloadApplicable = IsFirmwareDownloadSupportedCheck(_device);
                // Raised again here even though the setter notifies on a change, so listeners
                // refresh even when the value stays the same.
                RaisePropertyChanged(nameof(IsFirmwareDownloadApplicable));
                // The message text is computed on each read, so this notification makes bindings
                // fetch it again with the new version.
                RaisePropertyChanged(nameof(WrongFirmwareMessageText));
            }
        }


        /// <summary>
        /// On power firmware version change get the new firmware version
        /// </summary>
        private void PowerFirmwareParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same recheck as the main firmware handler, because the power version enters
            // IsFirmwareSupportedCheck and GetTextForTarget for classifier 771.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                IsFirmwareVersionZero = IsFirmwareVersionZeroCheck(_device);
                IsValidFirmware = IsFirmwareSupportedCheck(_device);
                IsFirmwareDownloadApplicable = IsFirmwareDownloadSupportedCheck(_device);
                RaisePropertyChanged(nameof(IsFirmwareDownloadApplicable));
                RaisePropertyChanged(nameof(WrongFirmwareMessageText));
            }
        }

        /// <summary>
        /// Gets or sets the IsValidFirmware.
        /// </summary>
        /// <value>If firmware is valid return true otherwise false.</value>
        public bool IsValidFirmware
        {
            get
            {
                return _isValidFirmware;
            }

            set
            {
                // Equal values return early, so no notification is raised when the value does not
                // change.
                if (_isValidFirmware == value)
                {
                    return;
                }

                _isValidFirmware = value;
                RaisePropertyChanged(nameof(IsValidFirmware));
            }
        }

        /// <summary>
        /// Gets or sets the IsFirmwareDownloadApplicable.
        /// </summary>
        /// <value>If firmware download is applicable return true otherwise false.</value>
        public bool IsFirmwareDownloadApplicable
        {
            get
            {
                return _isFirmwareDownloadApplicable;
            }

            set
            {
                if (_isFirmwareDownloadApplicable == value)
                {
                    return;
                }

                _isFirmwareDownloadApplicable = value;
                RaisePropertyChanged(nameof(IsFirmwareDownloadApplicable));
            }
        }

        /// <summary>
        /// Gets or sets the IsFirmwareVersionZero.
        /// </summary>
        /// <value>If firmware version is zero return true otherwise false.</value>
        public bool IsFirmwareVersionZero
        {
            get
            {
                return _isFirmwareVersionZero;
            }

            set
            {
                if (_isFirmwareVersionZero == value)
                {
                    return;
                }

                _isFirmwareVersionZero = value;
                RaisePropertyChanged(nameof(IsFirmwareVersionZero));
            }
        }

        /// <summary>
        /// Gets the error display view model.
        /// </summary>
        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        /// <summary>
        /// Gets the next command.
        /// </summary>
        public ICommand CommandNext { get; }

        /// <summary>
        /// Gets the previous command.
        /// </summary>
        public ICommand CommandPrevious { get; }

        /// <summary>
        /// Gets or sets the selected tab item.
        /// </summary>
        /// <value>The selected tab item.</value>
        public AoiTabItemViewModel SelectedTabItem
        {
            // The selected tab is held by the navigation service; this view model holds no copy of
            // its own.
            get => _tabNavigationService.SelectedTabItem;
            set => _tabNavigationService.SelectedTabItem = value;
        }

        /// <summary>
        /// Gets  the Aoi tabs model.
        /// </summary>
        /// <value>The tab model.</value>
        public ObservableCollection<AoiTabItemViewModel> TabModels => _tabNavigationService.TabModels;

        /// <summary>
        /// Called when a property changed is raised by the tab navigation service.
        /// </summary>
        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the service's SelectedTabItem change on, so bindings to this view model's
            // forwarding property update.
            if (e.PropertyName == nameof(SelectedTabItem))
            {
                RaisePropertyChanged(nameof(SelectedTabItem));
            }
        }

        /// <summary>
        /// True only when an underlying device reports version 0; a null device compares as false.
        /// </summary>
        private static bool IsFirmwareVersionZeroCheck(IConnectDevice device)
        {
            return device.UnderlyingDevice?.FirmwareVersion == 0;
        }

        /// <summary>
        /// Download is offered for classifiers 5, 1 and 2 only from version 1540000, always for
        /// 264, 265 and 771, and never for any other classifier.
        /// </summary>
        private static bool IsFirmwareDownloadSupportedCheck(IConnectDevice device)
        {
            int[] uniProducts = new[] { 5, 1, 2 };
            int[] comProducts = new[] { 265, 264 };
            int[] cpmProducts = new[] { 771 };
            bool post_results = false;

            if (device.Classifier.IsOneOf(uniProducts)) // Uni V2 support
            {
                post_results = device.UnderlyingDevice?.FirmwareVersion >= UniMv2DetectFirmware;
            }
            else if (device.Classifier.IsOneOf(comProducts))// Com V2 support
            {
                post_results = true;
            }
            else if (device.Classifier.IsOneOf(cpmProducts)) // CPM support
            {
                post_results = true;
            }

            return post_results;
        }

        /// <summary>
        /// Valid means the firmware meets its product's minimum, or the version reads 0; an
        /// unlisted classifier is never valid.
        /// </summary>
        private static bool IsFirmwareSupportedCheck(IConnectDevice device)
        {
            int[] uniProducts = new[] { 5, 1, 2 };
            int[] comProducts = new[] { 265, 264 };
            int[] cpmProducts = new[] { 771 };

            bool post_results = false;
            if (device.Classifier.IsOneOf(uniProducts)) // Uni V2 support
            {
                // Example: version 1580000 passes, 1570000 fails unless the version is 0.
                bool fw_results = device.UnderlyingDevice?.FirmwareVersion >= UniMv2MinPowerFirmware;
                // A version of 0 is accepted as valid so that the zero-version state, not the
                // wrong-firmware state, is what gets shown.
                bool rate_limit = device.UnderlyingDevice?.FirmwareVersion == 0;
                post_results = fw_results || rate_limit;
            }
            else if (device.Classifier.IsOneOf(comProducts))// Com V2 support
            {
                // Either a version of 1110204 or higher or exactly 1060598 passes; a version such
                // as 1100000 fails.
                bool coms_results = device.UnderlyingDevice?.FirmwareVersion >= ComCv2MinUserFirmware || // Comms new
                    device.UnderlyingDevice?.FirmwareVersion == ComCv1MinUserFirmware; // Comms old
                bool rate_limit = device.UnderlyingDevice?.FirmwareVersion == 0;
                post_results = coms_results || rate_limit;
            }
            else if (device.Classifier.IsOneOf(cpmProducts)) // CPM support
            {                
                bool cpm_coms_results = device.UnderlyingDevice?.FirmwareVersion >= ComCpmMinUserFirmware; // CPM coms 
                // Picks the power threshold: 4000604 when (11, 66) reads 1, otherwise 4000556.
                bool cpm_power_results = device.UnderlyingDevice?.Parameter(11, 66).GetValue().AsInt == 1; // Normal power available
                int firmwareTarget = 0;
                if (cpm_power_results)
                {
                    firmwareTarget = ComCpmMinPowerFirmware; // Normal power
                }
                else
                {
                    firmwareTarget = ComCpmMinLargePowerFirmware; // Large power
                }

                // Example: power 4000560 passes the 4000556 threshold, but with (11, 66) = 1 it
                // fails the 4000604 threshold.
                bool cpm_power_target_results = device.UnderlyingDevice?.Parameter(11, 35).Value.AsInt >= firmwareTarget; // Power firmware target
                bool rate_limit = device.UnderlyingDevice?.FirmwareVersion == 0;
                // Both the user and power checks must pass unless the version is 0.
                post_results = (cpm_coms_results && cpm_power_target_results) || rate_limit;
            }

            return post_results;
        }

        /// <summary>
        /// Returns null for a zero version, a resource message for the recognised classifier
        /// groups, an empty string when a 771 device meets both minimums, and a fixed text for any
        /// other classifier.
        /// </summary>
        private static string GetTextForTarget(IConnectDevice device, bool isFirmwareVersionZero)
        {
            int[] uniProducts = new[] { 5, 1, 2 };
            int[] comProducts = new[] { 265, 264 };
            int[] cpmProducts = new[] { 771 };
            string post_results = null;
            // The zero-version check comes first, so a version of 0 gives null whatever the
            // classifier.
            if (isFirmwareVersionZero)
            {
                post_results = null;
            }
            else if (device.Classifier.IsOneOf(uniProducts)) // Uni V2 support
            {
                post_results = device.UnderlyingDevice?.FirmwareVersion >= UniMv2DetectFirmware ? Properties.Resources.WrongFirmwareMessageUniM : Properties.Resources.WrongDriveMessageUniM;
            }
            else if (device.Classifier.IsOneOf(comProducts))// Com V2 support
            {
                // Splits the Commander warning at 1110000: versions at or above it get the newer
                // message, lower ones or a missing device get the V1 message.
                post_results = device.UnderlyingDevice?.FirmwareVersion >= ComCv2DetectUserFirmware ? Properties.Resources.WrongFirmwareMessageComC : Properties.Resources.WrongFirmwareMessageComC_V1;                
            }
            else if (device.Classifier.IsOneOf(cpmProducts)) // CPM support
            {                
                bool cpm_manufacturing = device.UnderlyingDevice?.FirmwareVersion >= ComCpmMinUserFirmware; // CPM coms 
                bool cpm_power_results = device.UnderlyingDevice?.Parameter(11, 66).GetValue().AsInt == 1; // Normal power available
                int firmwareTarget = 0;
                if (cpm_power_results)
                {
                    firmwareTarget = ComCpmMinPowerFirmware; // Normal power
                }
                else
                {
                    firmwareTarget = ComCpmMinLargePowerFirmware; // Large power
                }
                bool cpm_power_target_results = device.UnderlyingDevice?.Parameter(11, 35).Value.AsInt >= firmwareTarget; // Power firmware target

                // User firmware is reported before power firmware; when both are below their
                // minimums, only the user message is returned.
                if (!cpm_manufacturing)
                {
                    post_results = Properties.Resources.WrongUserFirmwareMessageComC300PM;
                }
                else if (!cpm_power_target_results)
                {
                    post_results = Properties.Resources.WrongPowerFirmwareMessageComC300PM;
                }
                else
                {
                    post_results = string.Empty;
                }
            }
            else
            {
                // Returned for a classifier outside all three groups, where IsValidFirmware is
                // also false.
                post_results = "unknown device";
            }
            return post_results;
        }

        /// <summary>
        /// Gets display text for firmware
        /// </summary>
        public string WrongFirmwareMessageText
        {
            get
            {
                // Recomputed from the device on every read; the handlers raise a change for this
                // property after rechecking the flags.
                return GetTextForTarget(_device, this._isFirmwareVersionZero);
            }
        }

        /// <summary>
        /// Gets display text for firmware is zero
        /// </summary>
        public string FirmwareIsZeroMessageText
        {
            get
            {
                // Constant resource text; no change notification is raised for it.
                return Properties.Resources.FirmwareIsZeroMessage;
            }
        }
        #endregion
    }
}
