/*
 * Brings an offline drive into line with its connected online counterpart after a validator has
 * flagged differences between them. Resolve stores both devices and runs three steps in a fixed
 * order: model and power-module count, then mode, then version. Each step acts only on the flags
 * the validator reports. A mode mismatch is settled by a parameter transfer through a transfer
 * dialog. An upload's merge into the target runs in the TransferComplete handler, which reads the
 * target and the file from static fields set before the transfer starts. The version step rewrites
 * the classifier stored in the offline parameter file, for the drive and for each matching option
 * slot, choosing the new version by comparing database versions.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Virgo.Project.Drives.Online;

namespace FenveZa.Virgo.Project.Drives.Online
{
    /// <summary>
    /// An instance holds the choices made at construction and the drive pair from the latest
    /// Resolve call. The transfer fields below are static, so every instance shares them.
    /// </summary>
    internal class OnlineResolver
    {
        private readonly IOnlineValidator _onlineValidator;
        /// <summary>
        /// When false, ResolveVersion only logs the mismatch and leaves the offline file untouched.
        /// </summary>
        private bool _willUpdateOfflineVersion;
        /// <summary>
        /// Chooses which transfer ResolveMode starts on a mode mismatch. Values without a case in
        /// that switch make it do nothing.
        /// </summary>
        private OnlineResolutionForMode _onlineResolutionForMode;
        private IDevice _onlineDrive;
        private IDevice _offlineDrive;
        /// <summary>
        /// Name of the drive parameter that is read and written for the power-module count.
        /// </summary>
        private const string PowerModulesName = "NumberOfPowerModulesDetected";
        /// <summary>
        /// Static because the static completion handler has to find the merge target and the file
        /// being filled, and it receives only the sender and the event args.
        /// </summary>
        private static IDevice _targetDevice;
        private static ParameterFile _parameterFile;
        private static ISimpleTransferDialog _paramTransferrer;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only the validator is checked for null. The flags it exposes are read later by the
        /// Resolve steps, not here.
        /// </summary>
        public OnlineResolver(IOnlineValidator onlineValidator, bool willUpdateOfflineVersion, OnlineResolutionForMode onlineResolutionForMode)
        {
            Requires.NotNull(onlineValidator, "onlineValidator");
            _onlineValidator = onlineValidator;
            _willUpdateOfflineVersion = willUpdateOfflineVersion;
            _onlineResolutionForMode = onlineResolutionForMode;
        }

        /// <summary>
        /// Returns true when all three steps finish without throwing. Any exception is logged as a
        /// warning and gives false. The steps after the failing one are skipped, while changes made
        /// by earlier steps stay in place. A true result says nothing about the outcome of an
        /// upload started here, because that outcome is handled in OnUploadComplete.
        /// </summary>
        public bool Resolve(IDevice onlineDrive, IDevice offlineDrive)
        {
            Requires.NotNull(onlineDrive, "onlineDrive");
            Requires.NotNull(offlineDrive, "offlineDrive");

            Logger.Info("Resolving differences between online drive and offline drive");

            // Kept in fields because the step methods take no arguments.
            _onlineDrive = onlineDrive;
            _offlineDrive = offlineDrive;

            try
            {
                ResolveModel();
                ResolveMode();
                ResolveVersion();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to resolve differences: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Falls back to 1 when the device is null, the parameter is missing, or its value is 1 or
        /// less. For example, a reading of 0 gives 1 and a reading of 3 gives 3.
        /// </summary>
        private int GetNumberOfPowerModules(IDevice device)
        {
            var ret = 1;
            if (device != null)
            {
                var power = device.Parameter(PowerModulesName);
                if (power != null)
                {
                    var value = power.GetValue().AsInt;
                    if (value > 1)
                    {
                        ret = value;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Does nothing when the device or its power-module parameter is absent, so no error is
        /// raised for an offline drive without that parameter.
        /// </summary>
        private void SetNumberOfPowerModules(IDevice device, int number)
        {
            if (device != null)
            {
                var power = device.Parameter(PowerModulesName);
                if (power != null)
                {
                    power.SetValue(new PValue(number));
                }
            }
        }

        private void ResolveModel()
        {
            // The online count is read through GetNumberOfPowerModules, so a missing online
            // parameter writes 1 into the offline drive.
            if (_onlineValidator.HasDifferentPowerModules)
            {
                var onlinePowerModules = GetNumberOfPowerModules(_onlineDrive);
                Logger.Info("Changing offline power modules to {0}", onlinePowerModules);
                SetNumberOfPowerModules(_offlineDrive, onlinePowerModules);
            }

            if (_onlineValidator.HasDifferentModel)
            {
                Logger.Info("Changing offline model to {0}", _onlineDrive.Model.Name);
                // Only the model is replaced here. Version and parameters are settled by the later
                // steps.
                _offlineDrive.Model = _onlineDrive.Model;
            }
        }

        private void ResolveMode()
        {
            if (_onlineValidator.HasDifferentMode)
            {
                // UploadSingleCategory sends the offline drive's parameter file to the online
                // device. FullUpload reads all parameters from the online device and merges them
                // into the offline drive. Any other value leaves the mode mismatch as it is.
                switch (_onlineResolutionForMode)
                {
                    case OnlineResolutionForMode.UploadSingleCategory:
                        DownloadAllParameters(_offlineDrive, _onlineDrive);
                        break;

                    case OnlineResolutionForMode.FullUpload:
                        UploadAllParameters(_onlineDrive, _offlineDrive);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds an empty parameter file stamped with the source drive's classifier, mode, region
        /// and model, then asks the transfer dialog to fill it from the device. The dialog closes
        /// itself on success, and the merge is left to OnUploadComplete. That handler is subscribed
        /// before the transfer starts, so a completion raised during the call is not missed.
        /// </summary>
        private static void UploadAllParameters(IDevice sourceDrive, IDevice targetDrive)
        {
            _parameterFile = new ParameterFile();
            _parameterFile.Create();
            _parameterFile.Classifier = sourceDrive.Classifier;
            _parameterFile.Mode = sourceDrive.Mode;
            _parameterFile.Region = sourceDrive.Region;
            _parameterFile.Model = sourceDrive.Model;

            _targetDevice = targetDrive;
            _paramTransferrer = IoC.TryGetInstance<ISimpleTransferDialog>();
            _paramTransferrer.TransferComplete += OnUploadComplete;
            _paramTransferrer.TransferParameterFile(TransferDirection.FromDevice, _parameterFile, sourceDrive, CloseDialogOptions.AutoCloseOnTransferSuccess);
        }

        private static void OnUploadComplete(object sender, TransferCompleteArgs transferCompleteArgs)
        {
            Logger.Info("Upload complete. Result: {0}", transferCompleteArgs.Result);

            // Only a successful upload is merged into the target. Any other result, a cancel
            // included, shows the warning.
            if (transferCompleteArgs.Result == TransferResult.Success)
            {
                // Merges values, preset and project data from the uploaded file into the target
                // stored by UploadAllParameters. The merge result is only logged.
                var mergeResult = IoC.TryGetInstance<IDeviceMergeManager>().Merge(MergeOptions.Values | MergeOptions.Preset | MergeOptions.Project, _targetDevice, _parameterFile);
                Logger.Info("Merge result: {0}", mergeResult);
            }
            else
            {
                MessageDialog.Warning(OnlineValidation.UploadFailed, OnlineValidation.Warning);
            }
        }

        /// <summary>
        /// Sends the source drive's own parameter file to the target device. It logs an error and
        /// returns when the source's value provider is not a parameter file. No completion handler
        /// is attached here, so the outcome is left to the dialog.
        /// </summary>
        private static void DownloadAllParameters(IDevice sourceDrive, IDevice targetDrive)
        {
            Logger.Info("Downloading all drive parameters");
            
            var file = sourceDrive.ValueProvider as IParameterFile;
            if (file == null)
            {
                Logger.Error("Source device does not have a parameter file");
                return;
            }

            _parameterFile = new ParameterFile();
            _parameterFile.Create();
            _parameterFile.Classifier = sourceDrive.Classifier;
            _parameterFile.Mode = sourceDrive.Mode;
            _parameterFile.Region = sourceDrive.Region;
            _parameterFile.Model = sourceDrive.Model;

            _targetDevice = targetDrive;
            _paramTransferrer = IoC.TryGetInstance<ISimpleTransferDialog>();
            _paramTransferrer.TransferParameterFile(TransferDirection.ToDevice, sourceDrive.ValueProvider as IParameterFile, _targetDevice, CloseDialogOptions.AutoCloseOnTransferSuccess);
        }

        /// <summary>
        /// Runs only when the validator reports a version difference and updating was allowed. The
        /// drive itself is handled first, then every option slot; the slot pass runs whatever the
        /// drive-level result was, NoDifference included. Each change replaces the classifier in
        /// the offline parameter file. It keeps family, product, device name and type from the
        /// offline side and takes the firmware version from the online side.
        /// </summary>
        private void ResolveVersion()
        {
            if (_onlineValidator.HasDifferentVersion)
            {
                if (_willUpdateOfflineVersion)
                {
                    // The checker compares the offline drive against the online one. Results
                    // without a case below leave the drive unchanged and go straight on to the
                    // slots.
                    var result = _onlineValidator.DatabaseVersionMatchChecker(_offlineDrive, _onlineDrive);
                    IParameterFile file;
                    List<IVersion> newerVersions;
                    switch (result)
                    {
                        case DatabaseVersionMatchResult.OnlineVersionHigher:
                            Logger.Info("Modifying version of offline drive {0} from {1} to {2}",
                                    _offlineDrive.Classifier.DeviceName,
                                    _offlineDrive.Version,
                                    _onlineDrive.Version);
                            // Nothing is rewritten when the offline drive's values don't come from
                            // a parameter file, although the log line above is still written.
                            file = _offlineDrive.ValueProvider as IParameterFile;
                            if (file != null)
                            {
                                // The version comes straight from the online drive, and the
                                // firmware comes from the online drive's FirmwareVersion property.
                                var newClassifier =
                                    new Devices.Implementation.Classifier(_offlineDrive.Classifier.DeviceName)
                                    {
                                        Family = new Devices.Implementation.Family(_offlineDrive.Classifier.Family.Name,
                                                _offlineDrive.Classifier.Family.Value),
                                        Product = new Devices.Implementation.Product(_offlineDrive.Classifier.Product.Name,
                                                _offlineDrive.Classifier.Product.Value),
                                        Version = new Devices.Implementation.Version(_onlineDrive.Version.Name,
                                                _onlineDrive.Version.Value),
                                        DeviceName = _offlineDrive.Classifier.DeviceName,
                                        DeviceType = _offlineDrive.Classifier.DeviceType,
                                        FirmwareVersion = _onlineDrive.FirmwareVersion,
                                    };
                                file.Classifier = newClassifier;
                            }

                            break;

                            case DatabaseVersionMatchResult.OnlineFirmwareHigher:
                            // Picks offline versions whose Value is above the online version's.
                            // For example, with offline values 1, 2 and 3 and an online value of
                            // 2, the list holds only 3. An online value of 3 gives an empty list
                            // and no change.
                            newerVersions =
                                _offlineDrive.Versions.Where(p => p.Value > _onlineDrive.Version.Value).ToList();
                            if (newerVersions.Any())
                            {
                                Logger.Info("Modifying version of offline drive {0} from {1} to {2}",
                                    _offlineDrive.Classifier.DeviceName,
                                    _offlineDrive.Version,
                                    newerVersions.First());
                                file = _offlineDrive.ValueProvider as IParameterFile;
                                if (file != null)
                                {
                                    // The first matching entry, in the order of the offline
                                    // Versions list, becomes the new version. Here the firmware
                                    // comes from the online classifier.
                                    var newClassifier =
                                        new Devices.Implementation.Classifier(_offlineDrive.Classifier.DeviceName)
                                        {
                                            Family = new Devices.Implementation.Family(_offlineDrive.Classifier.Family.Name,
                                                    _offlineDrive.Classifier.Family.Value),
                                            Product = new Devices.Implementation.Product(_offlineDrive.Classifier.Product.Name,
                                                    _offlineDrive.Classifier.Product.Value),
                                            Version = new Devices.Implementation.Version(newerVersions.First().Name,
                                                    newerVersions.First().Value),
                                            DeviceName = _offlineDrive.Classifier.DeviceName,
                                            DeviceType = _offlineDrive.Classifier.DeviceType,
                                            FirmwareVersion = _onlineDrive.Classifier.FirmwareVersion,
                                        };
                                    file.Classifier = newClassifier;
                                }
                            }

                            break;

                            case DatabaseVersionMatchResult.OfflineVersionHigher:
                            // The last entry of the offline Versions list becomes the new version.
                            // An empty list leaves the drive unchanged.
                            if (_offlineDrive.Versions.Any())
                            {
                                Logger.Info("Modifying version of offline drive {0} from {1} to {2}",
                                    _offlineDrive.Classifier.DeviceName,
                                    _offlineDrive.Version,
                                    _offlineDrive.Versions.Last());
                                file = _offlineDrive.ValueProvider as IParameterFile;
                                if (file != null)
                                {
                                    var newClassifier =
                                        new Devices.Implementation.Classifier(_offlineDrive.Classifier.DeviceName)
                                        {
                                            Family = new Devices.Implementation.Family(_offlineDrive.Classifier.Family.Name,
                                                    _offlineDrive.Classifier.Family.Value),
                                            Product = new Devices.Implementation.Product(_offlineDrive.Classifier.Product.Name,
                                                    _offlineDrive.Classifier.Product.Value),
                                            Version = new Devices.Implementation.Version(_offlineDrive.Versions.Last().Name,
                                                    _offlineDrive.Versions.Last().Value),
                                            DeviceName = _offlineDrive.Classifier.DeviceName,
                                            DeviceType = _offlineDrive.Classifier.DeviceType,
                                            FirmwareVersion = _onlineDrive.Classifier.FirmwareVersion,
                                        };
                                    file.Classifier = newClassifier;
                                }
                            }

                            break;
                        case DatabaseVersionMatchResult.NoDifference:
                            break;
                    }

                    // Slots are paired by number. Online slots with no device, and numbers whose
                    // offline slot is missing or has no device, are skipped.
                    foreach (var onlineSlot in _onlineDrive.Slots)
                    {
                        if (onlineSlot.Device != null)
                        {
                            var offlineSlot = _offlineDrive.Slot(onlineSlot.Number);
                            if (offlineSlot?.Device != null)
                            {
                                // Applies the same three rules as for the drive, but the new
                                // classifier and firmware version go into the slot entry of the
                                // parent device's parameter file. A continue inside this switch
                                // moves on to the next slot.
                                result = _onlineValidator.DatabaseVersionMatchChecker(offlineSlot.Device, onlineSlot.Device);
                                switch (result)
                                {
                                    case DatabaseVersionMatchResult.NoDifference:
                                        continue;

                                    case DatabaseVersionMatchResult.OnlineVersionHigher:
                                        Logger.Info("Modifying version of offline option {0} from {1} to {2}",
                                            offlineSlot.Device.Classifier.DeviceName,
                                            offlineSlot.Device.Version,
                                            onlineSlot.Device.Version.Value);
                                        // With no parameter file on the parent, or no slot of that
                                        // number in it, the slot is skipped after logging.
                                        var fileSlot = (offlineSlot.ParentDevice.ValueProvider as IParameterFile)?.Slot(offlineSlot.Number);
                                        if (fileSlot == null)
                                        {
                                            continue;
                                        }
                                        var newClassifier =
                                            new Devices.Implementation.Classifier(offlineSlot.Device.Classifier.DeviceName)
                                            {
                                                Family = new Devices.Implementation.Family(offlineSlot.Device.Classifier.Family.Name,
                                                        offlineSlot.Device.Classifier.Family.Value),
                                                Product = new Devices.Implementation.Product(offlineSlot.Device.Classifier.Product.Name,
                                                        offlineSlot.Device.Classifier.Product.Value),
                                                Version = new Devices.Implementation.Version(onlineSlot.Device.Version.Name,
                                                        onlineSlot.Device.Version.Value),
                                                DeviceName = offlineSlot.Device.Classifier.DeviceName,
                                                DeviceType = offlineSlot.Device.Classifier.DeviceType,
                                                FirmwareVersion = onlineSlot.Device.FirmwareVersion,
                                            };
                                        fileSlot.Classifier = newClassifier;
                                        // Firmware is set on the file slot as well as inside the
                                        // classifier.
                                        fileSlot.FirmwareVersion = newClassifier.FirmwareVersion;
                                        break;

                                        case DatabaseVersionMatchResult.OnlineFirmwareHigher:
                                        // Collects offline option versions above the online
                                        // option's version. As for the drive, the first of them is
                                        // used.
                                        var onlineVersions = offlineSlot.Device.Versions.Where(p => p.Value > onlineSlot.Device.Version.Value).ToList();
                                        if (onlineVersions.Any())
                                        {
                                            Logger.Info("Modifying version of offline option {0} from {1} to {2}",
                                                offlineSlot.Device.Classifier.DeviceName,
                                                offlineSlot.Device.Version,
                                                onlineVersions.First().Value);
                                        }
                                        var fileSlot1 = (offlineSlot.ParentDevice.ValueProvider as IParameterFile)?.Slot(offlineSlot.Number);
                                        // The log above may already have run when the file slot is
                                        // missing. An empty candidate list also leaves the slot
                                        // unchanged.
                                        if (fileSlot1 == null || !onlineVersions.Any())
                                        {
                                            continue;
                                        }
                                        var newClassifier1 =
                                            new Devices.Implementation.Classifier(offlineSlot.Device.Classifier.DeviceName)
                                            {
                                                Family = new Devices.Implementation.Family(offlineSlot.Device.Classifier.Family.Name,
                                                        offlineSlot.Device.Classifier.Family.Value),
                                                Product = new Devices.Implementation.Product(offlineSlot.Device.Classifier.Product.Name,
                                                        offlineSlot.Device.Classifier.Product.Value),
                                                Version = new Devices.Implementation.Version(onlineVersions.First().Name,
                                                        onlineVersions.First().Value),
                                                DeviceName = offlineSlot.Device.Classifier.DeviceName,
                                                DeviceType = offlineSlot.Device.Classifier.DeviceType,
                                                FirmwareVersion = onlineSlot.Device.FirmwareVersion,
                                            };
                                        fileSlot1.Classifier = newClassifier1;
                                        fileSlot1.FirmwareVersion = newClassifier1.FirmwareVersion;
                                        break;

                                    case DatabaseVersionMatchResult.OfflineVersionHigher:
                                        // Uses the last offline option version, with firmware from
                                        // the online option. An empty list or a missing file slot
                                        // changes nothing.
                                        if (offlineSlot.Device.Versions.Any())
                                        {
                                            Logger.Info("Modifying version of offline option {0} from {1} to {2}",
                                                offlineSlot.Device.Classifier.DeviceName,
                                                offlineSlot.Device.Version,
                                                offlineSlot.Device.Versions.Last());
                                            var fileSlot2 = (offlineSlot.ParentDevice.ValueProvider as IParameterFile)?.Slot(offlineSlot.Number);
                                            if (fileSlot2 != null)
                                            {
                                                var newClassifier2 =
                                                    new Devices.Implementation.Classifier(offlineSlot.Device.Classifier.DeviceName)
                                                    {
                                                        Family = new Devices.Implementation.Family(
                                                                offlineSlot.Device.Classifier.Family.Name,
                                                                offlineSlot.Device.Classifier.Family.Value),
                                                        Product = new Devices.Implementation.Product(
                                                                offlineSlot.Device.Classifier.Product.Name,
                                                                offlineSlot.Device.Classifier.Product.Value),
                                                        Version = new Devices.Implementation.Version(
                                                                offlineSlot.Device.Versions.Last().Name,
                                                                offlineSlot.Device.Versions.Last().Value),
                                                        DeviceName = offlineSlot.Device.Classifier.DeviceName,
                                                        DeviceType = offlineSlot.Device.Classifier.DeviceType,
                                                        FirmwareVersion = onlineSlot.Device.FirmwareVersion,
                                                    };
                                                fileSlot2.Classifier = newClassifier2;
                                                fileSlot2.FirmwareVersion = newClassifier2.FirmwareVersion;
                                            }
                                        }

                                        break;
                                }
                            }                        
                        }
                    }
                }
                else
                {
                    // The offline version and its slots stay as they were.
                    Logger.Info("Ignoring version mismatch, as requested by user");
                }
            }
        }
    }
}
