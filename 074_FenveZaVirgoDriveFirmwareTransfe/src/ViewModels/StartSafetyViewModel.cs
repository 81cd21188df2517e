/*
 * Tracks a drive's safety module and exposes its bootloader and public key version strings.
 * Setting either SafetyModule or SafetyModuleStatus re-runs UpdateBootloaderAndPublicKey. It reads
 * the two string properties only when the module's classifier version is at or above
 * SafetyDatabaseV16, the module is online and the status is NotOperating. If either value comes
 * back null or empty, the parent drive is taken offline and back online through IOnlineManager,
 * and a one-shot handler reads both values again once the transition completes. The version
 * properties have private setters that raise PropertyChanged only when the value actually changes.
 */
using System;
using FenveZa.Common.Devices;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using NLog;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ViewModels
{
    /// <summary>Defines the <see cref="StartSafetyViewModel" /></summary>
    public class StartSafetyViewModel : FenveZa.Common.Utils.MVVM.ViewModels.ViewModelBase
    {
        /// <summary>
        /// UsesBootloaderAndPublicKey compares the module's classifier version value with this
        /// threshold. Values equal to it or above it enable the version reads.
        /// </summary>
        private const int SafetyDatabaseV16 = 1060000;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private string _bootloaderVersion;
        private string _publicKeyVersion;
        private IOption _safetyModule;
        private SafetyModuleStatus _safetyModuleStatus;

        /// <summary>
        /// Gets the bootloader version number.
        /// </summary>
        public string BootloaderVersion
        {
            get => _bootloaderVersion;

            private set
            {
                // Returning on an equal value skips the trace and the change notification.
                // Rereading the same version therefore produces no UI update.
                if (_bootloaderVersion == value)
                {
                    return;
                }
                Logger.Trace("Setting bootloader version to " + value + ".");
                _bootloaderVersion = value;
                RaisePropertyChanged(nameof(BootloaderVersion));
            }
        }

        /// <summary>
        /// Gets the public key version number.
        /// </summary>
        public string PublicKeyVersion
        {
            get => _publicKeyVersion;

            private set
            {
                if (_publicKeyVersion == value)
                {
                    return;
                }
                Logger.Trace("Setting public key version to " + value + ".");
                _publicKeyVersion = value;
                RaisePropertyChanged(nameof(PublicKeyVersion));
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the <see cref="SafetyModule"/> uses a bootloader and a public key.
        /// </summary>
        public bool UsesBootloaderAndPublicKey =>
            SafetyModule?.Classifier.Version.Value >= SafetyDatabaseV16; 

        /// <summary>
        /// Gets or sets the safety module.
        /// </summary>
        internal IOption SafetyModule
        {
            get => _safetyModule;

            set
            {
                if (_safetyModule == value)
                {
                    return;
                }
                Logger.Trace("Setting safety module.");
                _safetyModule = value;
                // The versions are refreshed before UsesBootloaderAndPublicKey is notified,
                // because that flag is derived from the new module's classifier version.
                UpdateBootloaderAndPublicKey();
                RaisePropertyChanged(nameof(UsesBootloaderAndPublicKey));
            }
        }

        /// <summary>
        /// Gets or sets the safety module status.
        /// </summary>
        internal SafetyModuleStatus SafetyModuleStatus
        {
            get => _safetyModuleStatus;

            set
            {
                if (_safetyModuleStatus == value)
                {
                    return;
                }
                Logger.Trace($"Setting safety module status to {value}.");
                _safetyModuleStatus = value;
                // A status change alone can trigger the read, for example a change from Operating
                // to NotOperating on a module that is already set.
                UpdateBootloaderAndPublicKey();
            }
        }

        private void UpdateBootloaderAndPublicKey()
        {
            // With no module, the null-conditional chain makes the comparison a lifted one against
            // null, which is false, so this guard also covers a null SafetyModule.
            if (!UsesBootloaderAndPublicKey)
            {
                return;
            }

            if (SafetyModule == null)
            {
                return;
            }

            // The version properties are read from the live module, so nothing happens unless it
            // reports Online.
            if (SafetyModule.OnlineState != OnlineState.Online)
            {
                return;
            }

            switch (SafetyModuleStatus)
            {
                case SafetyModuleStatus.Operating:
                    // In this branch the previously stored version strings are left as they were.
                    Logger.Debug("The bootloader and public key version numbers are unknown because the safety module is in operating mode.");
                    break;
                case SafetyModuleStatus.NotOperating:
                    Logger.Debug("Reading the bootloader and public key version numbers.");
                    UpdateBootloaderVersion();
                    UpdatePublicKeyVersion();

                    // A property that is missing, or not an IStringProperty, leaves its version
                    // null and also leads to the offline/online cycle.
                    if (string.IsNullOrEmpty(BootloaderVersion) || string.IsNullOrEmpty(PublicKeyVersion))
                    {
                        Logger.Debug("Taking the drive offline then online because the bootloader and public key version numbers are unknown.");

                        var onlineManager = IoC.TryGetInstance<IOnlineManager>();

                        onlineManager.SetDriveOffline(SafetyModule.ParentDrive, DriveOfflineOptions.None);

                        // The handler is declared as null first so that the lambda can refer to
                        // itself and unsubscribe after its first run.
                        EventHandler<OnlineTransitionEventArgs> handler = null;
                        handler = (s, e) => {
                            Logger.Debug("Re-evaluating the bootloader and public key version numbers after taking the drive offline and then online.");
                            UpdateBootloaderVersion();
                            UpdatePublicKeyVersion();
                            // The handler re-reads the values directly instead of calling
                            // UpdateBootloaderAndPublicKey. If the values are still empty
                            // afterwards, no second offline/online cycle starts.
                            onlineManager.OnlineTransitionCompleted -= handler;
                        };

                        // Subscribing before SetDriveOnline means a completion raised during that
                        // call is still seen.
                        onlineManager.OnlineTransitionCompleted += handler;

                        onlineManager.SetDriveOnline(SafetyModule.ParentDrive);
                    }

                    break;
                case SafetyModuleStatus.NoModule:
                    break;
            }
        }

        private void UpdateBootloaderVersion()
        {
            // The as cast yields null for a property of another type, so BootloaderVersion becomes
            // null rather than an exception being thrown.
            IStringProperty bootloaderProperty = SafetyModule.Property("BootloaderVersion") as IStringProperty;
            BootloaderVersion = bootloaderProperty?.Value;
        }

        private void UpdatePublicKeyVersion()
        {
            IStringProperty publicKeyProperty = SafetyModule.Property("PublickeyVersion") as IStringProperty;
            PublicKeyVersion = publicKeyProperty?.Value;
        }
    }
}
