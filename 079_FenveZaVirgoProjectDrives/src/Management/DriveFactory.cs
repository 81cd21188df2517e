/*
 * Builds project drive objects from four sources: an existing drive folder, a drive found by a
 * network scan, a parameter file, and the settings chosen for a new drive. Each public overload
 * works out a folder path, a name and comms settings. It then hands off to the private
 * CreateDrive, which asks the device manager for a drive and attaches a parameter file, or to
 * CreateDriveFromParameterFile, which builds the drive from a loaded file. Both routes end with
 * SetParent and AddFeatures. Most failures are logged and written to the progress overlay and give
 * null, while the overlay's cancellation check throws. All overloads share the imported services.
 */
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Parameters;
using System;
using NLog;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using FenveZa.Services.Connections.TwinCATADSSupport;
using FenveZa.Devices.Implementation;
using FenveZa.Slots;
using SlotType = FenveZa.Slots.SlotType;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Services.Devices.Database;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Common.Devices;
using System.Net;
using System.Windows.Threading;

namespace FenveZa.Virgo.Project.Drives.Management
{
    /// <summary>
    /// Exported through MEF, so the [Import] fields are filled in only when composition creates the
    /// instance; an instance made with new has them all null.
    /// </summary>
    [Export(typeof(IDriveFactory))]
    public class DriveFactory : IDriveFactory
    {
        /// <summary>
        /// Gets the device manager.
        /// </summary>
        public IDeviceManager DeviceManager
        {
            // Reading Value makes the lazy import create or resolve the device manager on first
            // use; later reads return the same instance.
            get { return _deviceManager.Value; }
        }

        #region < private data >    
        
        /// <summary>
        /// Both lazy imports are resolved only when .Value is first read, so the device manager and
        /// feature manager are not needed until a drive is actually built.
        /// </summary>
        [Import] private Lazy<IDeviceManager> _deviceManager = null;
        [Import] private Lazy<IDeviceFeatureManager> _deviceFeatureManager;
        [Import]
        private IEthernetModuleUpdater _ethernetModuleUpdater;
        /// <summary>
        /// Receives the progress lines the user sees while drives are added, and its
        /// ThrowIfCancellationRequested is the cancellation point checked by the creation methods.
        /// </summary>
        [Import]
        private IProgressOverlay _progressOverlay;
        [Import] private ICommsAddressDescriber _commsAddressDescriber;
        /// <summary>
        /// Given a drive name and the devices folder, returns the folder name that
        /// GenerateDriveFolderPath places under that devices folder.
        /// </summary>
        [Import] private IDriveFolderNameGenerator _driveFolderNameGenerator;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Creates the drive from an existing drive directory.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="driveDirectory">The drive directory.</param>
        /// <returns>Created drive</returns>
        public IDrive CreateDrive(IProject project, DirectoryInfo driveDirectory)
        {
            // The drive folder must hold the file named by FilePaths.DeviceFilename; if it cannot
            // be loaded, the helper returns null and parenting and features are skipped.
            var parameterFace = Path.Combine(driveDirectory.FullName, FilePaths.DeviceFilename);
            var drive = CreateDriveFromParameterFile(parameterFace);
            if (drive != null)
            {
                // The file is used where it lies inside the folder, so nothing is copied or
                // created on disk here.
                SetParent(drive, project);
                AddFeatures(drive);
            }

            return drive;
        }

        /// <summary>
        /// Connects to a discovered drive, reads its live configuration and builds a project drive
        /// from it, copying its option devices, custom menus and entry-slot IP settings. Returns
        /// null if the connection gives no configuration, the configuration has no classifier, or
        /// the private CreateDrive fails.
        /// </summary>
        public IDrive CreateDrive(IProject project, INetworkScanDrive discoveredDrive)
        {
            var commsDiscoveredDrive = discoveredDrive.CommsDiscoveredDrive;
            Logger.Info("Creating drive from a discovered drive on address {0}", commsDiscoveredDrive.Address);            
            var commsAddress = discoveredDrive.Address;
            var baud = discoveredDrive.BaudRate;
            // The using block disposes the temporary connected drive on every exit, including the
            // early null returns and any exception such as cancellation.
            using (var configuration = GetConnectedDevice(commsAddress, baud))
            {
                if (configuration == null)
                {
                    return null;
                }

                // create our ill-fated device only for it to be destroyed!
                var deviceName = configuration.DisplayName;
                // The serial number is written into the new parameter file's SerialNumber by the
                // private CreateDrive.
                var serial = configuration.SerialNumber;

                // An empty or whitespace display name is shown as the unnamed-drive text, and the
                // address description comes from the scan result rather than from the connection.
                var progressMessage = string.Format(
                    SR.ProgressAddDriveFormat,
                    (string.IsNullOrWhiteSpace(deviceName)) ? SR.UnnamedDrive : deviceName,
                    _commsAddressDescriber.GetCommsAddressDescription(commsDiscoveredDrive));
                _progressOverlay.AppendProgressLine(progressMessage);
                Logger.Info(progressMessage);

                // Throws if the user has cancelled, before any folder path is generated or any
                // drive is created; the using block still disposes the connection.
                _progressOverlay.ThrowIfCancellationRequested();

                // With no classifier there is nothing to build the drive from, so this case
                // returns null after the progress line has already been written.
                if (configuration.Classifier == null)
                {
                    Logger.Error("Failed to get connected device on {0}", commsAddress.DisplayString);
                    return null;
                }

                // The path is only computed here and passed to the device manager with the drive
                // name.
                var driveFolderPath = GenerateDriveFolderPath(project, deviceName);
                // Gives null unless the connected configuration is online, and later steps then
                // skip per-slot menus.
                var customMenuDefinitions = GetCustomMenusFromDeviceAndOptions(configuration);
                var driveCommsParams = new CommsParameters
                {
                    Address = commsAddress,
                    Baudrate = baud,
                    // by default, the entry slot is on the 0
                    EntrySlot = 0
                };
                
                // if the connection device has been configured with an entry slot for ethernet,
                // we would have come from commsDiscoveryDrive with EntrySlotNumber = 1
                if(commsDiscoveredDrive.EntrySlotNumber > 0)
                {
                    // Looks for the scanned option module that sits in the entry slot; if none
                    // matches, EntrySlot stays 0 and no IP settings are carried over.
                    var entrySlot = commsDiscoveredDrive.OptionModules.FirstOrDefault(
                            o => o.SlotID == commsDiscoveredDrive.EntrySlotNumber);
                    if (entrySlot != null)
                    {
                        // A missing InterfaceAddress counts as not IP-based through the ?? false,
                        // so only an IP entry module supplies mask, gateway and DHCP.
                        if (entrySlot.InterfaceAddress?.IsIPBased ?? false)
                        {
                            var ethernetSlot = commsDiscoveredDrive.EntrySlotNumber;
                            var dhcp = entrySlot.InterfaceAddress.DhcpEnabled;
                            IPAddress ipAddress;
                            if (IPAddress.TryParse(entrySlot.InterfaceAddress.Netmask, out ipAddress))
                            {
                                driveCommsParams.SubnetMask = ipAddress;
                            }

                            if (IPAddress.TryParse(entrySlot.InterfaceAddress.Gateway, out ipAddress))
                            {
                                driveCommsParams.DefaultGatewayAddress = ipAddress;
                            }
                            // Setting DhcpEnabled to a value is what later allows
                            // UpdateIPParameters to run, both inside the private CreateDrive and
                            // after the slot scan below.
                            driveCommsParams.EntrySlot = ethernetSlot;
                            driveCommsParams.DhcpEnabled = dhcp;
                        }
                    }
                }

                // now, actually create our new drive with the configured entry slot
                var drive = CreateDrive(project, configuration, deviceName, serial, driveFolderPath, driveCommsParams, customMenuDefinitions);
               

                // The private CreateDrive has already shown any error dialog, so only progress
                // lines and a log entry are added here.
                if (drive == null)
                {
                    _progressOverlay.AppendProgressLine(SR.ProgressImportedDriveFailed);
                    _progressOverlay.AppendProgressLine(string.Empty);
                    Logger.Info("Failed to import physical drive");
                    return null;
                }

                // Scan option devices and sub devices
                foreach (var slot in configuration.Slots)
                {
                    // Slot numbers come from the connected configuration; if the new drive has no
                    // slot with that number, Slot gives null and the slot is skipped.
                    var driveSlot = drive.Slot(slot.Number);
                    var deviceClassifier = slot.Device?.Classifier;

                    if (driveSlot != null && slot.Device != null && deviceClassifier != null)
                    {
                        // If the drive and our own information agree on the classifier in this slot,
                        // the existing option device is kept.
                        if (driveSlot.Device == null ||
                            !deviceClassifier.Equals(driveSlot.Device.Classifier))
                        {
                            // Support is judged against the connected configuration's slot rules
                            // (slot), not the new drive's slot, unlike the new-drive overload.
                            if (IsClassifierSupportedInSlot(slot, deviceClassifier))
                            {
                                // A fresh basic device replaces whatever the drive's slot held,
                                // including any option assigned by AssignRequiredOptions.
                                IDevice subDevice = _deviceManager.Value.CreateBasicDevice(deviceClassifier);
                                
                                if (subDevice != null)
                                {
                                    Logger.Debug("Assigning option device {0} for slot {1}", deviceClassifier, slot.Number);
                                    driveSlot.Device = subDevice;
                                    // Only option devices whose classifier family value is 500 are
                                    // checked for parameters that differ from their defaults.
                                    if (subDevice.Classifier.Family.Value == 500)
                                    {
                                        ValidateParameterValuesAreDefaults(subDevice);
                                    }

                                    // The slot's value provider is cast with as, so a provider
                                    // that is not an IFileValueProvider passes null to
                                    // UpdateCustomMenus.
                                    if(customMenuDefinitions != null)
                                        driveSlot.Device.UpdateCustomMenus(customMenuDefinitions.GetSlotValueProvider(slot.Number) as IFileValueProvider);
                                    
                                }
                                else
                                {
                                    Logger.Warn("Unable to create option device {0} for slot {1}", deviceClassifier, slot.Number);
                                }
                            }
                            else
                            {
                                // The drive's slot keeps its existing device; only a log entry and
                                // a message box report the omission.
                                Logger.Warn("Omitting unsupported option device {0} for slot {1} on drive {2}", slot.Device.Classifier, slot.Number, configuration.Classifier);

                                // Prefers the name with address, falling back to the plain display
                                // name when that gives null.
                                string driveDisplayName = configuration.GetDisplayNameWithAddress() ?? configuration.DisplayName;

                                //new thread for the messagebox
                                var messageBoxThread = new System.Threading.Thread(() =>
                                {
                                    try
                                    {
                                        // The lambda reads slot.Device.Classifier and slot.Number
                                        // when the thread runs, not when it is created.
                                        MessageBox.Show(string.Format(SR.ProhibitedOption, slot.Device.Classifier.DeviceName, slot.Number, driveDisplayName), SR.OptionError);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Error(ex);
                                    }
                                });

                                //show the message in a child thread, so the program will continue to load without blocking
                                messageBoxThread.Start();
                            }
                        }
                    }
                }

                //Apply module configuration to drive
                if (driveCommsParams.EntrySlot > 0)
                {
                    // This runs after the slot loop so that the entry-slot option device assigned
                    // there is present; the Device != null check relies on it.
                    var driveEntrySlot = drive.Slot(driveCommsParams.EntrySlot);
                    if (driveEntrySlot.SlotType == SlotType.Connected
                        && driveEntrySlot.Device != null
                        && driveCommsParams.DhcpEnabled.HasValue)
                    {
                        _ethernetModuleUpdater.UpdateIPParameters(drive, driveCommsParams.DhcpEnabled.Value,
                            driveCommsParams.Address.NetIPAddress,
                            driveCommsParams.SubnetMask,
                            driveCommsParams.DefaultGatewayAddress,
                            driveCommsParams.EntrySlot);
                    }
                }

                // Writes the finished drive, with its option devices and IP settings, into the
                // parameter file attached by the private CreateDrive.
                drive.SaveToValueProvider(false);
                // Closes the temporary configuration's value providers before the using block
                // disposes it.
                configuration.CloseValueProviders();
                return drive;
            }
        }

        /// <summary>
        /// Creates a drive from a parameter file, copying the file into the project when it lies outside it.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="parameterFilePath">The parameter file path.</param>
        /// <returns></returns>
        public IDrive CreateDrive(IProject project, string parameterFilePath)
        {
            // When a project is given and the file lies outside its working directory, the file is
            // copied into a new drive folder and loaded from there; otherwise it is used where it
            // lies.
            Logger.Info("Creating drive from file: {0}", parameterFilePath);
            IDrive drive;

            // The same three serialisation flags are used for every ParameterFile this class
            // builds, so files loaded here and files written by the private CreateDrive match.
            var parameterFile = new ParameterFile
            {
                ParameterSerialisationOptions = ParameterSerialisationOptions.Identity | ParameterSerialisationOptions.TwinCATMap |
                                                ParameterSerialisationOptions.TwincatValueReferences
            };
            // A load failure returns null before any progress line, folder or drive is created.
            if (parameterFile.Load(parameterFilePath) != ParameterFileStatus.Success)
            {
                Logger.Error("Failed to load parameter file: {0}", parameterFilePath);
                return null;
            }


            var importMessage = string.Format(SR.ProgressAddingParameterFile, parameterFilePath);
            _progressOverlay.AppendProgressLine(importMessage);
            Logger.Info(importMessage);

            // The fallback name "Drive" is only used to build the folder name; the drive takes its
            // own data from the file.
            var deviceName = string.IsNullOrWhiteSpace(parameterFile.DisplayName) ? "Drive" : parameterFile.DisplayName;


            // The project is not known when creating a new one
            if (project != null)
            {
                // Create a new physical folder for this drive
                string driveFolderPath = null; // Null if we're opening a drive already within our project
                // GetDirectoryName can return null for a root path, and the empty string lets the
                // StartsWith test run.
                var parameterFileFolder = Path.GetDirectoryName(parameterFilePath) ?? "";

                // Don't generate a new folder if the drive under consideration already in this project
                if (!parameterFileFolder.StartsWith(project.WorkingDirectory, StringComparison.InvariantCultureIgnoreCase))
                {
                    driveFolderPath = GenerateDriveFolderPath(project, deviceName);

                    // An existing folder aborts the import with a warning rather than copying over
                    // its contents.
                    if (Directory.Exists(driveFolderPath))
                    {
                        Logger.Warn("Folder {0} already exists", driveFolderPath);
                        MessageDialog.Warning(SR.FolderExistsError + driveFolderPath);
                        return null;
                    }

                    // Save the parameter file in the project
                    var destinationPath = Path.Combine(
                        driveFolderPath,
                        FilePaths.DeviceFilename);

                    Logger.Info("Copying parameter file into project under new directory: " + destinationPath);
                    try
                    {
                        Directory.CreateDirectory(driveFolderPath);
                        File.Copy(parameterFilePath, destinationPath, true);

                        // Reload the parameter file from its new location
                        var reloadStatus = parameterFile.Load(destinationPath);

                        // The reload makes parameterFile refer to the copy, so the drive created
                        // below opens the file inside the project rather than the source file.
                        if (reloadStatus != ParameterFileStatus.Success)
                        {
                            throw new ParameterFileLoadException(reloadStatus);
                        }
                    }
                    catch (Exception ex)
                    {
                        // This error is quite unlikely, but could happen with unusual characters in file paths
                        Logger.Info(ex, "Copying parameter file into project under new directory: " + destinationPath);
                        // Copy or reload failures return null at once, so the failed-drive
                        // progress lines further down are not written on this path.
                        return null;
                    }
                }

                // Passes the already loaded object so the file is not loaded a second time.
                drive = CreateDriveFromParameterFile(parameterFile);
                if (drive == null)
                {
                    if (driveFolderPath != null)
                    {
                        // Deletes only the folder this call created; a file already inside the
                        // project leaves driveFolderPath null, so its folder is never removed
                        // here.
                        Directory.Delete(driveFolderPath, true);
                    }
                }
                else
                {
                    SetParent(drive, project);
                }
            }
            else
            {
                // With no project there is no folder and no parent, and the file is used where it
                // lies.
                drive = CreateDriveFromParameterFile(parameterFile);
            }

            if (drive == null)
            {
                _progressOverlay.AppendProgressLine(SR.ProgressImportedDriveFailed);
                _progressOverlay.AppendProgressLine(string.Empty);
                Logger.Info("Failed to create drive from parameter file");
            }
            else
            {
                // Features are added only when a drive was created.
                AddFeatures(drive);
            }

            return drive;
        }

        /// <summary>
        /// Creates a new drive from the settings chosen for a new drive, including its option modules.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="newDriveContext">The new drive settings.</param>
        /// <returns>Created drive</returns>
        public IDrive CreateDrive(IProject project, INewDriveContext newDriveContext)
        {
            // Checked before anything is built, so a cancelled request leaves no folder or drive
            // behind.
            _progressOverlay.ThrowIfCancellationRequested();

            // The trimmed name is used for both the folder path and the drive's display name.
            var driveName = newDriveContext.DriveName.Trim();
            var driveFolderPath = GenerateDriveFolderPath(project, driveName);

            // The drive itself is addressed on slot 0
            if (newDriveContext.ConnectionSettings.Address.Slot > 0)
            {
                // The drive itself is always addressed on slot 0; for example, an address on slot
                // 2 is replaced by a copy of it on slot 0.
                newDriveContext.ConnectionSettings.Address = new CommsAddress(newDriveContext.ConnectionSettings.Address, 0);
            }

            // Adapts the new-drive settings to IDeviceConfiguration so the shared private
            // CreateDrive can be used.
            var deviceConfig = new NewDeviceConfig(newDriveContext);
            // EntrySlot keeps its default of 0 here, and DhcpEnabled comes from the context, so
            // the IP update in the private CreateDrive runs only when the context supplies it.
            var commsParams = new CommsParameters
            {
                Address = newDriveContext.ConnectionSettings.Address,
                Baudrate = newDriveContext.ConnectionSettings.BaudRate,
                DhcpEnabled = newDriveContext.DhcpEnabled,
                DefaultGatewayAddress = newDriveContext.GatewayAddress,
                SubnetMask = newDriveContext.Netmask
            };

            // A new drive has serial 0 and no custom menus.
            var drive = CreateDrive(project, deviceConfig, driveName, 0UL, driveFolderPath, commsParams, null);

            if (drive != null && newDriveContext.FourQuadrantPowerStage)
            {
                // If the drive has no parameter with this identifier, the power stage setting is
                // left unchanged.
                var powerStageParameter = drive.Parameter("PowerStageIdentifier");
                if (powerStageParameter != null)
                {
                    powerStageParameter.Value = (PValue)3m;
                }
            }

            // OptionModules maps slot numbers to the classifier chosen for that slot.
            if (drive != null && newDriveContext.OptionModules != null && newDriveContext.OptionModules.Count > 0)
            {
                foreach (KeyValuePair<int, IClassifier> optionModule in newDriveContext.OptionModules)
                {
                    var slotNumber = optionModule.Key;
                    var optionClassifier = optionModule.Value;
                    var driveSlot = drive.Slot(slotNumber);

                    // Here support is judged against the new drive's own slot rules, using the
                    // same IsClassifierSupportedInSlot as the scan path.
                    if (driveSlot != null && IsClassifierSupportedInSlot(driveSlot, optionClassifier))
                    {
                        var optionDevice = _deviceManager.Value.CreateBasicDevice(optionClassifier);
                        if (optionDevice != null)
                        {
                            Logger.Debug("Assigning option device {0} for slot {1}", optionClassifier, slotNumber);
                            // Replaces any required option that AssignRequiredOptions placed in
                            // this slot.
                            driveSlot.Device = optionDevice;
                        }
                        else
                        {
                            Logger.Warn("Unable to create option device {0} for slot {1}", optionClassifier, slotNumber);
                        }
                    }
                    else if (driveSlot != null)
                    {
                        // The slot exists but its rules reject this classifier, so the slot keeps
                        // its current device.
                        Logger.Warn("Omitting unsupported option device {0} for slot {1} on drive {2}", optionClassifier, slotNumber, drive.Classifier);
                    }
                    else
                    {
                        // The drive has no slot with this number, so the option is dropped.
                        Logger.Warn("Omitting option device {0} for unsupported slot {1} on drive {2}", optionClassifier, slotNumber, drive.Classifier);
                    }
                }
            }

            return drive;
        }


        /// <summary>
        /// Creates a drive from the given device configuration, applying the comms parameters
        /// and custom menus, and attaches a new parameter file to it.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="deviceConfig"></param>
        /// <param name="driveName"></param>
        /// <param name="serial"></param>
        /// <param name="driveFolderPath">The folder for the drive</param>
        /// <param name="commsParams"></param>
        /// <param name="customMenuDefinitions">A custom definition (default empty)</param>
        /// <returns>The created drive</returns>
        private IDrive CreateDrive(
            IProject project,
            IDeviceConfiguration deviceConfig,
            string driveName,
            ulong serial,
            string driveFolderPath,
            CommsParameters commsParams,
            IParameterFile customMenuDefinitions = null)
        {
            // Stays null if the device manager throws, and the null then flows through SetParent
            // and AddFeatures to the caller.
            IDrive drive = null;
            try
            {
                // The device manager receives the configuration, name and folder path; custom
                // menus are applied next, then settings and required options.
                drive = _deviceManager.Value.CreateDrive(deviceConfig, driveName, driveFolderPath);

                // now apply custom menus
                drive.UpdateCustomMenus(customMenuDefinitions);

                // Address and baud are applied only when the drive implements
                // IConnectionSettingsProvider.
                var connectionSettingsProvider = drive as IConnectionSettingsProvider;
                if (connectionSettingsProvider != null)
                {
                    connectionSettingsProvider.Settings.Address = commsParams.Address;
                    // A baud rate of 0 keeps the drive's existing baud rate rather than writing 0.
                    if (commsParams.Baudrate != 0)
                    {
                        connectionSettingsProvider.Settings.BaudRate = commsParams.Baudrate;
                    }
                }

                // The reference device is null for NewDeviceConfig, so required options then fall
                // back to the device manager's supported option list; a connected drive supplies
                // its own slot devices.
                AssignRequiredOptions(drive, customMenuDefinitions, deviceConfig as IDevice);

                //Apply parameter file for drive and scan option and sub devices
                var paramFile = new ParameterFile(drive)
                {
                    ParameterSerialisationOptions = ParameterSerialisationOptions.Identity | ParameterSerialisationOptions.TwinCATMap |
                                                    ParameterSerialisationOptions.TwincatValueReferences,
                    SerialNumber = serial
                };
                // The value-provider error is wrapped with the loading-drive text and rethrown, so
                // the outer catch shows it to the user.
                try
                {
                    drive.OpenValueProvider(paramFile);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Exception thrown whilst connecting parameter file to device");
                    throw new Exception(SR.LoadingDriveException, ex);
                }

                // Mode and region together go through SetMode; when only one is present, that
                // property alone is set.
                if (deviceConfig.Mode != null && deviceConfig.Region != null)
                {
                    drive.SetMode(deviceConfig.Mode, deviceConfig.Region, default(DefaultScope));
                }
                else if (deviceConfig.Region != null)
                {
                    drive.Region = deviceConfig.Region;
                }
                else if (deviceConfig.Mode != null)
                {
                    drive.Mode = deviceConfig.Mode;
                }

                if (deviceConfig.Model != null)
                {
                    drive.Model = deviceConfig.Model;
                }


                // The given name is set after the parameter file and configuration have been
                // applied.
                drive.DisplayName = driveName;

                // IP settings are pushed only for an IP address with DhcpEnabled set; a scan
                // without an IP entry module leaves DhcpEnabled null, so this is skipped.
                if (connectionSettingsProvider != null 
                    && connectionSettingsProvider.Settings.Address.IsIPAddress
                    && commsParams.DhcpEnabled.HasValue)
                {
                    _ethernetModuleUpdater.UpdateIPParameters(drive, commsParams.DhcpEnabled.Value,
                        commsParams.Address.NetIPAddress,
                        commsParams.SubnetMask,
                        commsParams.DefaultGatewayAddress,
                        commsParams.EntrySlot);
                }
            }
            catch (Exception ex)
            {
                // The error is shown but not rethrown, so the caller receives null if creation
                // failed, or the partly configured drive if a later step failed.
                Logger.Error(ex, "Failed to create drive from device manager");
                MessageDialog.Error(SR.AddingDeviceError + ex.Message);
            }

            // SetParent does nothing for a null drive, because null does not match the CTItem
            // pattern.
            SetParent(drive, project);
            AddFeatures(drive);
            return drive;
        }

        /// <summary>
        /// Generate a full folder path from given project and drive name
        /// </summary>
        /// <param name="project">Current project object</param>
        /// <param name="driveName">The drive name</param>
        /// <returns>The full folder path</returns>
        private string GenerateDriveFolderPath(IProject project, string driveName)
        {
            // The result has the form working directory, then the devices folder, then the name
            // chosen by the generator.
            var devices = Path.Combine(project.WorkingDirectory, FilePaths.DevicesFolderName);
            var uniqueFolderName = _driveFolderNameGenerator.GetDriveFolderName(driveName, devices);
            return Path.Combine(devices, uniqueFolderName);
        }

        /// <summary>
        /// Loads the parameter file and creates a drive based on its data.
        /// </summary>
        /// <param name="parameterFilePath">The configuration parameter file.</param>
        /// <returns></returns>
        private IDrive CreateDriveFromParameterFile(string parameterFilePath)
        {
            // Cancellation is checked here as well as in the overload below, before the file is
            // loaded.
            _progressOverlay.ThrowIfCancellationRequested();

            var parameterFile = new ParameterFile
            {
                ParameterSerialisationOptions = ParameterSerialisationOptions.Identity | ParameterSerialisationOptions.TwinCATMap |
                                                ParameterSerialisationOptions.TwincatValueReferences
            };
            // An unreadable file is logged and gives null, which callers treat as a failed import.
            if (parameterFile.Load(parameterFilePath) != ParameterFileStatus.Success)
            {
                Logger.Error("Failed to load parameter file: {0}", parameterFilePath);
                return null;
            }
            return CreateDriveFromParameterFile(parameterFile);
        }

        /// <summary>
        /// Creates a drive based on the data in the parameter file.
        /// </summary>
        /// <param name="parameterFile">The parameter file.</param>
        /// <returns></returns>
        private IDrive CreateDriveFromParameterFile(IParameterFile parameterFile)
        {
            // Requires a loaded file; the drive is built purely from the file's classifier and
            // data.
            _progressOverlay.ThrowIfCancellationRequested();
            
            Logger.Debug("Creating device from parameter file: " + parameterFile.FullPath);

            var classifier = parameterFile.Classifier;
            // A file without a classifier cannot say which device to create, so null is returned.
            if (classifier == null)
            {
                Logger.Error("No device configuration/classifier in parameter file");
                return null;
            }


            // Classifiers the product does not support are refused with a warning and null.
            if (!_deviceManager.Value.IsClassifierSupportedByOEM(classifier))
            {
                Logger.Warn("The device '{0}' is not supported in this product.", classifier.DeviceName);
                return null;
            }

            var drive = _deviceManager.Value.CreateDrive(classifier);
            if (drive != null)
            {
                // One of the original intentions of OpenValueProvider was for an IP drive which didn't have an
                // address in its parameter file. This approach is now deprecated but retained in case of legacy parameter
                // files (which usually wouldn't have an address associated with them)
                // (at this stage it's not clear what impact this has on TCats)
                drive.OpenValueProvider(parameterFile);
                // A comms address stored in the file replaces whatever connection settings the
                // drive had after opening the file.
                if (parameterFile.CommsAddress != null)
                {
                    drive.SetConnectionSettings(new ConnectionSettings(parameterFile.CommsAddress,
                        parameterFile.CommsBaudRate), true);
                }

                // Deserialising scan drive information
                if (drive is ISerializableItem)
                {
                    // The parameter file is passed as the base item so the drive can read its scan
                    // information from it.
                    var scanDriveInfo = new SerializationInfo
                    {
                        BaseItem = parameterFile
                    };

                    // Passing parameter file full path
                    ((ISerializableItem)drive).Deserialise(scanDriveInfo, parameterFile.FullPath);
                }
                // Runs after the file and connection settings are applied, so the module update
                // sees the loaded values.
                _ethernetModuleUpdater.UpdateModuleIPAddress(drive);
                
                // Ensures that we resave the parameter file fully after import
                if (!parameterFile.IsReadOnly)
                {
                    // Only Macro and DifferenceFromDefault files are filled out from the drive,
                    // and the cast requires the concrete ParameterFile type, so another
                    // implementation would throw InvalidCastException.
                    if (parameterFile.FileType == ParameterFileType.Macro ||
                        parameterFile.FileType == ParameterFileType.DifferenceFromDefault)
                    {
                        // Update the in-memory parameter file to be a one rather than a partial
                        // whilst we have a drive around.
                        Logger.Debug("Updating partial parameter file to be a full one");
                        ((ParameterFile)parameterFile).UpdateFromDevice(drive, ParameterFileUpdateOptions.MarkAsNonDefault | ParameterFileUpdateOptions.OnlyUpdateParametersInFile | ParameterFileUpdateOptions.DontUpdateValueReferences);
                    }
                }
            }

            return drive;
        }

        /// <summary>
        /// Asks the device manager to create a drive from the address and baud; a null result makes
        /// the scan overload return null.
        /// </summary>
        private IDrive GetConnectedDevice(CommsAddress commsAddress, int baud)
        {
            var connectionSettings = new ConnectionSettings(commsAddress, baud);
            var config = _deviceManager.Value.CreateDrive(connectionSettings);
            return config;
        }

        private static IParameterFile GetCustomMenusFromDeviceAndOptions(IDevice configurationDevice)
        {
            // Custom menus are read only from a device that is online; a null or offline device
            // gives null.
            if (configurationDevice != null && configurationDevice.OnlineState == OnlineState.Online)
            {
                return IoC.TryGetInstance<ICustomMenuExtractor>().GetCustomMenusFromDeviceAndOptions(configurationDevice);
            }
            return null;
        }

        /// <summary>
        /// Is the given classifier relevant to this slot?
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="classifier"></param>
        /// <returns></returns>
        private static bool IsClassifierSupportedInSlot(ISlot slot, IClassifier classifier)
        {
            // A null slot or classifier is never supported.
            if (slot == null || classifier == null)
            {
                return false;
            }

            if (slot.SlotType == SlotType.Unavailable)
            {
                return false;
            }

            // A Required slot accepts only its required classifiers, and its prohibited and
            // available lists are not consulted.
            if (slot.SlotType == SlotType.Required)
            {
                return slot.Required.Any(required => Classifier.EqualsIgnoreVersion(required, classifier));
            }

            // Prohibited is checked before Available, so a classifier listed in both is rejected.
            if (slot.Prohibited.Any(prohibited => Classifier.EqualsIgnoreVersion(prohibited, classifier)))
            {
                return false;
            }

            // Matching ignores version, so an available classifier that differs only in version
            // still matches.
            return slot.Available.Any(available => Classifier.EqualsIgnoreVersion(available, classifier));
        }

        /// <summary>
        /// Opens the file as the device's value provider, then saves the device's values into it;
        /// an open failure is logged and rethrown with the loading-drive text.
        /// </summary>
        private void AddParameterFileToDrive(IParameterFile parameterFile, IDevice device)
        {
            try
            {
                device.OpenValueProvider(parameterFile);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to open value provider on drive");
                throw new Exception(SR.LoadingDriveException, ex);
            }

            device.SaveToValueProvider(false);
        }

        /// <summary>
        /// Fills each slot that has required options with an option device, taken from the
        /// reference device's same slot when it has one, otherwise from the device manager's
        /// supported options.
        /// </summary>
        private void AssignRequiredOptions(IDevice newDevice, IValueProvider customMenuDefinitions, IDevice refDevice)
        {
            foreach (var slot in newDevice.Slots)
            {
                // Only the first required classifier is used, and only its Product is compared in
                // the fallback search.
                var requiredOption = slot.Required.FirstOrDefault();
                if (requiredOption != null)
                {
                    // For example, with no reference device and a slot requiring product P, the
                    // first supported option whose Product equals P is used; if none exists, a
                    // warning is logged and the slot stays empty.
                    var optionClassifier = refDevice?.Slot(slot.Number)?.Device?.Classifier
                        ?? _deviceManager.Value.SupportedOptions.FirstOrDefault(d => _deviceManager.Value.IsClassifierSupported(d) && d.Product.Equals(requiredOption.Product));
                    if (optionClassifier != null)
                    {
                        Logger.Debug("Applying required option in slot {0}: {1}", slot.Number, optionClassifier.ToString());
                        var optionDevice = _deviceManager.Value.CreateBasicDevice(optionClassifier);
                        if (optionDevice != null)
                        {
                            slot.Device = optionDevice;
                            // Menus are applied only when a definition file exists, taking that
                            // slot's provider from it.
                            if (customMenuDefinitions != null)
                                slot.Device.UpdateCustomMenus(customMenuDefinitions.GetSlotValueProvider(slot.Number) as IFileValueProvider);
                        }
                    }
                    else
                    {
                        Logger.Warn("Required option in slot {0} : {1} not found in database", slot.Number, requiredOption.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Only CTItem devices get a parent; a project that is not a CTItem sets Parent to null.
        /// </summary>
        private static void SetParent(IDevice newDevice, IProject project)
        {
            if (newDevice is CTItem item)
            {
                item.Parent = project as CTItem;
            }
        }

        /// <summary>
        /// Feature errors are logged and shown but not rethrown, so a drive is still returned when
        /// its features fail.
        /// </summary>
        private void AddFeatures(IDevice newDevice)
        {
            try
            {
                _deviceFeatureManager.Value.OnDeviceCreation(newDevice);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to add drive features");
                MessageDialog.Error(SR.AddingDriveFeaturesError + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as AddFeatures, but calls the feature manager's loading hook instead of the
        /// creation hook.
        /// </summary>
        private void LoadFeatures(IDevice newDevice)
        {
            try
            {
                _deviceFeatureManager.Value.OnDeviceLoading(newDevice);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to load drive features");
                MessageDialog.Error(SR.LoadingDriveFeaturesError + ex.Message);
            }
        }

        /// <summary>
        /// Counts the parameters that have a default and hold a different value, logging each one,
        /// then shows one summary warning if any were found.
        /// </summary>
        private void ValidateParameterValuesAreDefaults(IDevice device)
        {
            int iCount = 0;
            foreach (var parameter in device.Parameters)
            {
                // Parameters marked NoDefault are skipped, since there is no default to compare
                // with.
                if (!parameter.NoDefault && parameter.Value != parameter.Default)
                {
                    Logger.Warn($"Device {device.Classifier.DeviceName} in slot {device.SlotNumber} has parameter {parameter.Identifier} where the current value {parameter.Value} is not the same as the default value {parameter.Default}.");
                    iCount++;
                }
            }

            if (iCount > 0)
            {
                // For example, three differing parameters give one message with a count of 3.
                var message = string.Format(SR.ParametersNotDefaulted_ErrorMessage, device.Classifier.DeviceName, device.SlotNumber, iCount);
                Logger.Warn(message);

                // Invoke runs the dialog on the UI dispatcher and waits for it to finish, so this
                // method can be called from a thread other than the UI thread.
                Application.Current.Dispatcher.Invoke(
                    () => MessageDialog.Warning(message, SR.ParametersNotDefaulted_ErrorTitle), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Drive configuration
        /// </summary>
        private class NewDeviceConfig : IDeviceConfiguration
        {
            /// <summary>
            /// Classifier must not be null, because Type is read from its DeviceType.
            /// </summary>
            public NewDeviceConfig(INewDriveContext context)
            {
                Classifier = context.FirmwareVersionClassifier;
                Mode = context.Mode;
                Region = context.Region;
                Model = context.Model;
                Type = Classifier.DeviceType;
            }

            /// <summary>
            /// Mode is applied to the created drive, not to this configuration, so this always
            /// throws.
            /// </summary>
            public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
            {
                throw new NotSupportedException();
            }

            public string GetDiagnosticsIdentifier()
            {
                // As with the mode, only the created drive has one.
                throw new NotSupportedException();
            }

            #region Public Event
            /// <summary>
            /// Occurs when [configuration state changed].
            /// </summary>
            public event ConfigurationStateChanged ConfigurationStateChanged;
            #endregion

            /// <summary>
            /// Only Classifier, Type, Mode, Region and Model are set from the context; Version,
            /// Language and ConfigurationState keep their default values.
            /// </summary>
            public IClassifier Classifier { get; private set; }
            public DeviceType Type { get; private set; }
            public IMode Mode { get; set; }
            public IRegion Region { get; set; }
            public IModel Model { get; set; }
            public IVersion Version { get; set; }
            public IEnum Language { get; set; }
            public ConfigurationState ConfigurationState { get; private set; }
        }
        /// <summary>
        /// Comms settings carried from each public overload into the private CreateDrive and the
        /// later IP update.
        /// </summary>
        private class CommsParameters
        {
            public CommsAddress Address;
            /// <summary>
            /// Zero means keep the drive's existing baud rate.
            /// </summary>
            public int Baudrate;
            /// <summary>
            /// Null means the IP parameters are not updated at all.
            /// </summary>
            public bool? DhcpEnabled;
            public IPAddress SubnetMask;
            public IPAddress DefaultGatewayAddress;
            /// <summary>
            /// Zero means the drive itself is the entry point; a positive value names the option
            /// slot whose module receives the IP settings.
            /// </summary>
            public int EntrySlot;
        }
    }
}
