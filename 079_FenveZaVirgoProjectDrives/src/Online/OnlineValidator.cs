/*
 * Decides whether an offline project drive can go online against the physical drive its settings
 * reach, and classifies the outcome. Validate runs hard checks in a fixed order and stops at the
 * first failure: no other online project device at the same address, a connection is found, family
 * and product match, slots hold the same products, family-500 module versions match, and protocol
 * limits are met. Only if all pass does it compare model, power module count, mode and version,
 * which count as resolvable differences. Result is derived from the recorded flags once Validate
 * or Cancel has set the finished flag. Messages go out through ProgressEvent, and Dispose releases
 * the online device created along the way.
 */
using FenveZa.Common;
using FenveZa.Common.Utils.General;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.UICommon.WPFCustomControls.Converters;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Tasks;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using ActivityStrings = FenveZa.Virgo.Project.Drives.Strings.OnlineValidation;

namespace FenveZa.Virgo.Project.Drives.Online
{
    public class OnlineValidator : IOnlineValidator, IDisposable
    {
        public event EventHandler<ProgressEventArgs> ProgressEvent;

        /// <summary>
        /// The imported fields are filled by IoC.SatisfyImports in the constructor and are null
        /// before that call.
        /// </summary>
        [Import]
        private IDeviceManager _deviceManager;

        [Import]
        private Lazy<IConnectedDriveFinder> _connectedDriveFinder;

        [Import]
        private ICommsAddressDescriber _commsAddressDescriber;

        [Import]
        private IProjectManager _projectManager;

        private IDevice _offlineDrive;
        private IConnection _onlineConnection;
        /// <summary>
        /// These hard-failure flags default to false. _canConnect is only set by
        /// ValidateConnection, so if validation stops before it, _canConnect stays false.
        /// </summary>
        private bool _canConnect;
        private bool _hasDifferentDriveProduct;
        private bool _hasDifferentOptionConfigurations;
        private bool _hasDifferentSafetyVersions;
        private bool _wasCancelled;
        private bool _hasFinished;
        /// <summary>
        /// This is the parameter name read by NumberOfPowerModules.
        /// </summary>
        private const string PowerModulesName = "NumberOfPowerModulesDetected";
        /// <summary>
        /// With a limit of 1, any Bluetooth device already online in the project makes a further
        /// Bluetooth drive fail.
        /// </summary>
        private const int MaxBluetoothConnections = 1;
        private bool _hasInvalidProtocol;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public OnlineValidator(IDevice offlineDrive)
        {
            Requires.NotNull(offlineDrive, "offlineDrive");
            IoC.SatisfyImports(this);
            _offlineDrive = offlineDrive;
        }

        public IDevice OnlineDrive { get; private set; }
        public IDevice OfflineDrive { get { return _offlineDrive; } }
        /// <summary>
        /// The checks are ordered, so an earlier state wins. A cancelled run reports Cancelled even
        /// if a model difference was found. Any hard failure beats resolvable differences. Failing
        /// the existing-connection check leaves _canConnect false, which yields FailedToConnect.
        /// </summary>
        public OnlineValidationResult Result
        {
            get
            {
                if (!_hasFinished) return OnlineValidationResult.Uninitialized;
                if (_wasCancelled) return OnlineValidationResult.Cancelled;
                if (!_canConnect || _hasDifferentDriveProduct || _hasDifferentOptionConfigurations || _hasDifferentSafetyVersions || _hasInvalidProtocol) return OnlineValidationResult.FailedToConnect;
                if (HasDifferentModel || HasDifferentPowerModules || HasDifferentMode || HasDifferentVersion) return OnlineValidationResult.DifferentResolvableDrive;
                return OnlineValidationResult.ConnectedToIdenticalDrive;
            }
        }
        public bool HasDifferentModel { get; private set; }
        public bool HasDifferentPowerModules { get; private set; }
        public bool HasDifferentMode { get; private set; }
        public bool HasDifferentVersion { get; private set; }
        public string DifferentModelDescription { get; private set; }
        public string DifferentPowerModulesDescription { get; private set; }
        public string DifferentModeDescription { get; private set; }
        public bool IsDriveActive { get; private set; }
        public string LastFailureReason { get; private set; }

        public void Validate()
        {
            Logger.Info("Starting validation");

            // Validate required match
            if (ValidateRequiredMatches())
            {
                // Validate resolvable differences
                ValidateResolvableDifferences();
            }

            // Drive active status is read whenever an online device was created, even if a later
            // required check failed. For example, a slot mismatch still sets IsDriveActive.
            if (OnlineDrive != null) { SetIsDriveActive(); }

            _hasFinished = true;
            Logger.Info("Finished validation");
        }

        /// <summary>
        /// Cancel only sets flags and does not stop a Validate already running. From then on Result
        /// reports Cancelled whatever that run finds.
        /// </summary>
        public void Cancel()
        {
            Logger.Info("Cancelling validation");
            _wasCancelled = true;
            _hasFinished = true;
        }
        
        /// <summary>
        /// Classifies the online version against the offline device's Versions list, relying on its
        /// order for First and Last. Example with Versions [100, 200, 300]: online 150 and offline
        /// current 200 give Match, because 200 is the first greater entry; the same case with
        /// offline current 300 gives NewVersionAvailable. Online 400 with offline current 200 gives
        /// NewVersionAvailableOnline, because 200 ≠ last (300). Online 400 with offline current 300
        /// gives Match.
        /// </summary>
        public DatabaseVersionMatchResult DatabaseVersionMatchChecker(IDevice offlineDevice, IDevice onlineDevice)
        {
            if (onlineDevice.Version.Value == offlineDevice.Version.Value) return DatabaseVersionMatchResult.Match;
            // The online version is one the offline device lists but is not currently set to.
            if (offlineDevice.Versions.Any(p => p.Value == onlineDevice.Version.Value)) return DatabaseVersionMatchResult.OfflineVersionMatch;
            
            // Check if there is a newer version than the online one available for the offline drive.
            // Message warning that there is a newer version available to try using but not essential to complete the project task.
            // Check is within maintained versions in database only.
            List<IVersion> validVersion = offlineDevice.Versions.Where(p => p.Value > onlineDevice.Version.Value).ToList();
            if (validVersion.Any())    
            {
                if(offlineDevice.Version.Value != validVersion.First().Value) return DatabaseVersionMatchResult.NewVersionAvailable;
            }
            else
            {
                // Check if online version is greater than the offline version. This should not happen but stops validation failure.
                // Message warning that there is a newer version available to try using but not essential to complete the project task.
                // Check is expecting the latest available version of a device to be at the end of the offlineDrive.Versions list.
                if (offlineDevice.Versions.Any() && offlineDevice.Version.Value != offlineDevice.Versions.Last().Value) return DatabaseVersionMatchResult.NewVersionAvailableOnline;
            }
            return DatabaseVersionMatchResult.Match;
        }

        /// <summary>
        /// The order matters. Later checks dereference OnlineDrive and _onlineConnection, which
        /// earlier steps set, so short-circuiting keeps them from running on missing data.
        /// </summary>
        private bool ValidateRequiredMatches()
        {
            Logger.Info("Validating required matches");
            if (!ValidateExistingConnections()) return false;
            if (!ValidateConnection()) return false;
            if (!ValidateDriveProduct()) return false;
            if (!ValidateSlots()) return false;
            if (!ValidateSafetyVersions()) return false;
            if (!ValidateProtocols()) return false;
            return true;
        }

        private void ValidateResolvableDifferences()
        {
            Logger.Info("Validating resolvable differences");
            RaiseProgressEvent(ActivityStrings.ValidatingModelAndMode);
            ValidateModel();
            ValidateMode();
            ValidateVersion();
        }

        private bool ValidateExistingConnections()
        {
            // The name says online, but this casts OfflineDrive. A drive that is not a settings
            // provider has no address to clash with and passes.
            var onlineConnProvider = OfflineDrive as IConnectionSettingsProvider;
            if (onlineConnProvider == null) return true; // Nothing to check for non-physical drives.

            IProject project = _projectManager.CurrentProject;
            if (project != null)
            {
                foreach (IDevice projectDevice in project.Devices)
                {
                    // Only devices currently online can hold the address. An online device whose
                    // address equals the offline drive's configured address fails the check.
                    if (projectDevice.OnlineState != FenveZa.Common.Devices.OnlineState.Online)  // Skip offline devices
                        continue;
                    var projectDeviceSetting = projectDevice as IConnectionSettingsProvider;
                    if (projectDeviceSetting != null && projectDeviceSetting.Settings.Address == onlineConnProvider.Settings.Address)
                    {
                        RaiseProgressEventWithFailure(ActivityStrings.AnotherDriveAlreadyOnline);
                        return false;
                    }
                }
            }
            return true;
        }

        private bool ValidateConnection()
        {
            Logger.Info("Validating connection");
            string description = _commsAddressDescriber.GetCommsAddressDescription(OfflineDrive);

            RaiseProgressEvent(String.Format(ActivityStrings.ConnectingToDriveFormat, description));
            // A null connection means no drive was found at the configured address.
            _onlineConnection = _connectedDriveFinder.Value.GetConnection(OfflineDrive);
            _canConnect = _onlineConnection != null;
            if (!_canConnect) RaiseProgressEventWithFailure(ActivityStrings.ConnectionNotFound);
            return _canConnect;
        }

        private bool ValidateDriveProduct()
        {
            RaiseProgressEvent(ActivityStrings.ValidatingDriveDerivative);
            try
            {
                Logger.Info("Creating online drive from online connection");
                // This create basic device should handle most of the CDO wrapping we need.
                OnlineDrive = _deviceManager.CreateBasicDevice(_onlineConnection);
                if (OnlineDrive != null)
                {
                    // Expected never to happen as the online drive parameters should have been populated by now during the CreateBasicDevice.
                    if (!OnlineDrive.OnlineState.Equals(FenveZa.Common.Devices.OnlineState.Online)) Logger.Warn("Drive expected to be online");
                    
                    // Product and family are on every drive so we can validate these straight away. 
                    _hasDifferentDriveProduct = OnlineDrive.Classifier.Family.Value != OfflineDrive.Classifier.Family.Value || OnlineDrive.Classifier.Product.Value != OfflineDrive.Classifier.Product.Value;
                }
            }
            catch (Exception ex)
            {
                string warning = "Failed to validate drive product: " + ex.Message;
                Logger.Warn(warning);
                // Any exception while creating or classifying the device is treated as a product
                // mismatch.
                _hasDifferentDriveProduct = true;
            }

            if (_hasDifferentDriveProduct)
            {
                // The null-conditional fallbacks supply placeholder names when OnlineDrive was
                // never created because of an exception.
                RaiseProgressEventWithFailure(String.Format(ActivityStrings.DriveTypeMismatchFormat, OnlineDrive?.Classifier?.DeviceName ?? ActivityStrings.UnknownProduct, OfflineDrive?.Classifier?.DeviceName ?? ActivityStrings.UnknownOfflineProduct));
            }
            return OnlineDrive != null && !_hasDifferentDriveProduct;
        }

        /// <summary>
        /// Only online slots are walked, so an extra offline slot is not examined here. The loop
        /// does not stop at the first mismatch: every mismatched slot raises its own message, and
        /// LastFailureReason keeps the last one.
        /// </summary>
        private bool ValidateSlots()
        {
            RaiseProgressEvent(ActivityStrings.ValidatingOptionModules);
            _hasDifferentOptionConfigurations = false;
            foreach (var onlineSlot in OnlineDrive.Slots)
            {
                var offlineSlot = OfflineDrive.Slot(onlineSlot.Number);
                if (!ValidateSlot(onlineSlot, offlineSlot))
                {
                    string installedOptionDescription = GetOptionDescription(onlineSlot);
                    string expectedOptionDescription = GetOptionDescription(offlineSlot);
                    // Create more specific error message if the installed option is prohibited from this slot.
                    if (onlineSlot.Device != null)
                    {
                        int installedProductValue = onlineSlot.Device.Classifier.Product.Value;
                        // The product is compared against the slot's Prohibited list to choose the
                        // more specific message.
                        if (onlineSlot.Prohibited.Any(prohibited => prohibited.Product.Value == installedProductValue))
                        {
                            RaiseProgressEventWithFailure(String.Format(ActivityStrings.OptionProhibited, installedOptionDescription, onlineSlot.Number));
                        }
                        else
                        {
                            RaiseProgressEventWithFailure(String.Format(ActivityStrings.SlotMismatchFormat, onlineSlot.Number, installedOptionDescription, expectedOptionDescription));
                        }
                    }
                    else
                    {
                        RaiseProgressEventWithFailure(String.Format(ActivityStrings.SlotMismatchFormat, onlineSlot.Number, installedOptionDescription, expectedOptionDescription));
                    }
                    _hasDifferentOptionConfigurations = true;
                }
            }
            return !_hasDifferentOptionConfigurations;
        }

        private bool ValidateSafetyVersions()
        {
            _hasDifferentSafetyVersions = false;
            foreach (var onlineSlot in OnlineDrive.Slots)
            {
                if (onlineSlot.Device?.Classifier.Family.Value == 500) // SMVector
                {
                    // ValidateSlots has already passed, so every online slot has an offline slot
                    // with the same product here.
                    var offlineSlot = OfflineDrive.Slot(onlineSlot.Number);
                    if (offlineSlot.Device?.Classifier.Family.Value == 500) // SMVector
                    {
                        var installedSafetyVersion = onlineSlot.Device.Version.Value;
                        var expectedSafetyVersion = offlineSlot.Device.Version.Value;

                        if (installedSafetyVersion != expectedSafetyVersion)
                        {
                            _hasDifferentSafetyVersions = true;
                            // The message format depends on the direction of the difference: a
                            // higher online version picks the "newer" text. The break stops at the
                            // first differing module.
                            string failureMessageFormat = installedSafetyVersion > expectedSafetyVersion ? ActivityStrings.SafetyOnlineVersionIsNewer : ActivityStrings.SafetyOnlineVersionIsOlder;

                            // The converter formats both raw version numbers with the invariant
                            // culture for the message.
                            var converter = new VersionNumberToStringConverter();
                            string online = (string)converter.Convert(installedSafetyVersion, typeof(string), null, CultureInfo.InvariantCulture);
                            string offline = (string)converter.Convert(expectedSafetyVersion, typeof(string), null, CultureInfo.InvariantCulture);

                            RaiseProgressEventWithFailure(String.Format(failureMessageFormat, onlineSlot.Device.Classifier.DeviceName, onlineSlot.Number, online, offline));
                            break;
                        }
                    }
                }
            }
            return !_hasDifferentSafetyVersions;
        }

        private bool ValidateProtocols()
        {
            // The Bluetooth count check runs only when the offline drive's configured protocol is
            // Bluetooth. The family-500 check below runs whenever the first did not fail.
            if ((OfflineDrive as IConnectionSettingsProvider).Settings.Protocol == Protocol.Bluetooth)
            {
                // Validate additional instance of project with a bluetooth connection is not already have online (Use case: CSM-1).
                _hasInvalidProtocol = !ValidateOnlineBluetoothConnections();
            }
            if (!_hasInvalidProtocol)
            {
                _hasInvalidProtocol = !ValidateSafetyProtocols();
            }
            return !_hasInvalidProtocol;
        }

        private bool ValidateOnlineBluetoothConnections()
        {
            var numberOfBluetoothConnections = 0;
            IProject project = _projectManager.CurrentProject;
            if (project != null)
            {
                foreach (IDevice projectDevice in project.Devices) // Get all devices in project.
                {
                    if (projectDevice.OnlineState != FenveZa.Common.Devices.OnlineState.Online)  // Not interested in offline device
                        continue;

                    // If a device is online check the connection type.
                    var deviceSettings = projectDevice as IConnectionSettingsProvider;
                    if (deviceSettings != null && deviceSettings.Settings.Protocol == Protocol.Bluetooth)
                    {
                        numberOfBluetoothConnections++;
                    }
                }
            }
            // With the limit of 1, zero online Bluetooth devices passes and one already online
            // fails.
            bool isValid = numberOfBluetoothConnections < MaxBluetoothConnections;
            if (numberOfBluetoothConnections >= MaxBluetoothConnections)
            {
                RaiseProgressEventWithFailure(ActivityStrings.MaxBluetoothConnections);
            }
            return isValid;
        }

        /// <summary>
        /// isValid ends true only when the offline drive has a family-500 slot device and the
        /// actual connection uses Bluetooth. The method returns its negation, so that case yields
        /// false and raises a failure.
        /// </summary>
        private bool ValidateSafetyProtocols()
        {
            bool hasSafety = false;
            bool isValid = false;

            foreach (var offlineSlot in OfflineDrive.Slots)// Get any existing safety modules in Offline project base.
            {
                if (offlineSlot.Device != null && offlineSlot.Device.Classifier.Family.Value == 500)
                {
                    hasSafety = true;
                    break;
                }
            }
            if (hasSafety) // If at least one safety module exists find the connection type.
            {
                RaiseProgressEvent(ActivityStrings.ValidatingSafetyProtocols);

                // This reads the protocol of the connection actually found, not the offline
                // drive's configured settings.
                ConnectionSettings onlineConnectionSettings = _onlineConnection?.Settings;
                if (onlineConnectionSettings != null && onlineConnectionSettings.Protocol == Protocol.Bluetooth)
                {
                    isValid = true;
                }
                if (isValid)  // Bluetooth for safety is not supported, fail protocol check.
                {
                    RaiseProgressEventWithFailure(ActivityStrings.SafetyBluetoothUnsupported);
                }
            }
            return !isValid;
        }

        /// <summary>
        /// A null slot is described as non-existent and an empty slot as empty. Otherwise the
        /// device name is used.
        /// </summary>
        private static string GetOptionDescription(ISlot slot)
        {
            if (slot == null) return ActivityStrings.NonExistentSlot;
            var device = slot.Device; // We do not want to auto commission a new device quickly to get the name.
            return device != null ? device.Classifier.DeviceName : ActivityStrings.EmptySlotDescription;
        }

        /// <summary>
        /// Two absent slots or two empty slots count as equal, while one-sided absence does not.
        /// Only product values are compared, not versions.
        /// </summary>
        private bool ValidateSlot(ISlot slot1, ISlot slot2)
        {
            if (slot1 == null && slot2 == null) return true;
            if (slot1 == null || slot2 == null) return false;

            var device1 = slot1.Device; // We do not want to auto commission a new device quickly to get the comparison product values.
            var device2 = slot2.Device; // We do not want to auto commission a new device quickly to get the comparison product values.

            Logger.Info("Validating slot {0}", slot1.Number);
            if (device1 == null && device2 == null) return true;
            if (device1 == null || device2 == null) return false;
            return device1.Classifier.Product.Value == device2.Classifier.Product.Value;
        }

        /// <summary>
        /// Returns 1 for a null device, a missing parameter, or a value of 0 or 1. Only values
        /// above 1 pass through; for example, 3 returns 3.
        /// </summary>
        private int NumberOfPowerModules(IDevice device)
        {
            int returnValue = 1;
            if (device != null)
            {
                // For some reason, the number of power modules on master devices is set to 0 whereas on slave devices it is set to 1.
                // Therefore, set the number of power modules to 1 on master devices.
                IParameter powerModulesParameter = device.Parameter(PowerModulesName);
                if (powerModulesParameter != null)
                {
                    var numberOfPowerModules = powerModulesParameter.GetValue().AsInt;
                    if (numberOfPowerModules > 1) returnValue = numberOfPowerModules; // We are interested only in counting the power modules which are added to the master drive. This could be 3, 5, 7 etc.
                }
            }
            return returnValue;
        }

        private void ValidateModel()
        {
            Logger.Info("Validating model");
            int onlineDriveNumberOfPowerModules = NumberOfPowerModules(OnlineDrive);
            int offlineDriveNumberOfPowerModules = NumberOfPowerModules(OfflineDrive);
            HasDifferentPowerModules = (onlineDriveNumberOfPowerModules != offlineDriveNumberOfPowerModules);

            // The model is compared by Value, while Name is used only for the description.
            HasDifferentModel = OnlineDrive.Model.Value != OfflineDrive.Model.Value;
            HasDifferentPowerModules = (onlineDriveNumberOfPowerModules != offlineDriveNumberOfPowerModules);
            if (HasDifferentModel)
            {
                DifferentModelDescription = String.Format(ActivityStrings.ModelMismatchFormat, OnlineDrive.Model.Name, OfflineDrive.Model.Name);
                Logger.Info(DifferentModelDescription);
            }
            if (HasDifferentPowerModules)
            {
                DifferentPowerModulesDescription = String.Format(ActivityStrings.PowerModuleMismatchFormat, onlineDriveNumberOfPowerModules, offlineDriveNumberOfPowerModules);
                Logger.Info(DifferentPowerModulesDescription);
            }
        }

        private void ValidateMode()
        {
            Logger.Info("Validating mode");
            HasDifferentMode = OnlineDrive.Mode.Value != OfflineDrive.Mode.Value;
            if (HasDifferentMode)
            {
                DifferentModeDescription = String.Format(ActivityStrings.ModeMismatchFormat, OnlineDrive.Mode.Caption, OfflineDrive.Mode.Caption);
                Logger.Info(DifferentModeDescription);
            }
        }

        /// <summary>
        /// The drive itself is checked first. Any non-Match result marks a difference and returns
        /// without checking slots. Otherwise each slot device present on both sides is checked,
        /// stopping at the first difference.
        /// </summary>
        private void ValidateVersion()
        {
            Logger.Info("Validating version");
            HasDifferentVersion = false;

            var matchResult = DatabaseVersionMatchChecker(OfflineDrive, OnlineDrive);
            switch (matchResult)
            {
                case DatabaseVersionMatchResult.OfflineVersionMatch:
                case DatabaseVersionMatchResult.NewVersionAvailable:
                case DatabaseVersionMatchResult.NewVersionAvailableOnline:
                    Logger.Info("Version mismatch, offline drive is {0}, online drive is {1}", OfflineDrive.Version, OnlineDrive.Version);
                    HasDifferentVersion = true;
                    return;
            }
            HasDifferentVersion = false;
            foreach (var onlineDriveSlot in OnlineDrive.Slots)
            {
                if (onlineDriveSlot.Device != null)
                {
                    var offlineDriveSlot = OfflineDrive.Slot(onlineDriveSlot.Number);
                    if (offlineDriveSlot?.Device != null)
                    {
                        matchResult = DatabaseVersionMatchChecker(offlineDriveSlot.Device, onlineDriveSlot.Device);
                        switch (matchResult)
                        {
                            case DatabaseVersionMatchResult.OfflineVersionMatch:
                            case DatabaseVersionMatchResult.NewVersionAvailable:
                            case DatabaseVersionMatchResult.NewVersionAvailableOnline:
                                Logger.Info("Version mismatch. Offline slot {0} on {1} is {2}, online version is {3}", offlineDriveSlot.Number, OfflineDrive.Classifier.DeviceName, offlineDriveSlot.Device.Version.Value, onlineDriveSlot.Device.Version.Value);
                                HasDifferentVersion = true;
                                return;
                        }
                        HasDifferentVersion = false;
                    }
                }
            }
        }

        private void SetIsDriveActive()
        {
            Logger.Info("Reading drive active status");
            if (OnlineDrive == null)
            {
                Logger.Warn("Online drive is not defined");
                return;
            }

            // Products matching 512 via Products.IsOneOf read DriveStatusFlags; all others read
            // DriveActive.
            var parameter = Products.IsOneOf(OnlineDrive.Classifier, 512) ? OnlineDrive.Parameter("DriveStatusFlags") : OnlineDrive.Parameter("DriveActive");

            if (parameter == null)
            {
                Logger.Warn("Failed to find 'DriveActive' parameter");
                return;
            }

            PValue value = parameter.Value;
            if (Products.IsOneOf(OnlineDrive.Classifier, 512)) // Drive status flags returns the indicator bits concatenated. Bit 4 contains the drive active status.
            {
                // Bit 4 is extracted. For example, 22 (binary 10110) shifted right by 4 gives 1,
                // so the drive is active; 15 (binary 01111) gives 0, so it is inactive.
                IsDriveActive = ((value.AsUInt >> 4) & 1) == 1U;
            }
            else
            {
                IsDriveActive = value.AsBool;
            }
            // IsDriveActive is already assigned from the value before its status is checked. A bad
            // status raises a failure message and sets LastFailureReason but does not change
            // Result.
            if (!value.StatusOk)
            {
                RaiseProgressEventWithFailure(ActivityStrings.FailedToReadDriveStatus);
                Logger.Warn(ActivityStrings.FailedToReadDriveStatus);
            }
        }

        /// <summary>
        /// LastFailureReason stores the bare message, while subscribers receive it wrapped in
        /// FailedFormat.
        /// </summary>
        private void RaiseProgressEventWithFailure(string message)
        {
            var failureMessage = String.Format(ActivityStrings.FailedFormat, message);
            LastFailureReason = message;
            RaiseProgressEvent(failureMessage);
        }

        private void RaiseProgressEvent(string message)
        {
            Logger.Info(message);
            // The event is raised on the caller's thread during Validate. With no subscribers,
            // only the log entry is written.
            ProgressEvent?.Invoke(this, new ProgressEventArgs(message));
        }

        /// <summary>
        /// OnlineDrive is disposed only when a connection had been found. The field is then
        /// cleared, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_onlineConnection != null)
            {
                OnlineDrive?.Dispose();
                _onlineConnection = null;
            }
        }
    }
}
