using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.DeviceSupport;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Services.Devices.Brake;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Services.Devices.Proxies.AutoTune;
using FenveZa.Setup.Services.Devices.Proxies.DriveControl;
using FenveZa.Setup.Tuning;
using NLog;

namespace FenveZa.Setup.Services.Devices
{
    /// <summary>
    /// Builds and synchronises offline and online drive models and picks control and auto-tune
    /// adapters by product family value.
    /// </summary>
    public class DeviceServices : IDeviceServices
    {
        /// <summary>
        /// Product family identification of GT8 based drives
        /// </summary>
        private const int Gt8Family = 0;

        /// <summary>
        /// Product family identification of Olympian based drives
        /// </summary>
        private const int OlympianFamily = 1;

        /// <summary>
        /// Product family identification of Olympian refresh based drives
        /// </summary>
        private const int OlympianRefreshFamily = 3;

        /// <summary>
        /// Logger to log details of the device services
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Listing of GT8 drives that are excluded from the commissioning workflow
        /// </summary>
        private static int[] ExcludedGT8 { get; } = new[] { 23, 10, 9, 8, 33, 70, 11 };

        /// <summary>
        /// Listing of parameter names that are to be copied from a drive when cloning
        /// </summary>
        private static string[] DriveCommsCloneParameterNames { get; } = new string[]
        {
            "SerialAddress", "SerialMode", "SerialBaudRate", "MinimumCommsTransmitDelay", "SilentPeriod"
        };

        /// <summary>
        /// Listing of parameter names that are to be copied from an option when cloning
        /// </summary>
        private static string[] OptionCommsCloneParameterNames { get; } = new string[]
        {
            "DhcpEnable", "IpAddress", "SubnetMask", "DfltGateway", "PriDns", "SecDns", "ProtocolModeSelect"
        };

        /// <summary>
        /// Listing of parameters that are generally copied when a clone is created
        /// </summary>
        private static string[] DriveGeneralCloneParameterNames { get; } = new string[]
        {
            "UserSecurityCode", "UserSecurityStatus", "DriveNameChars1512", "DriveNameChars118", "DriveNameChars74", "DriveNameChars30" 
        };

        /// <summary>
        /// Checks the specified classifier to see whether it supports the commissioning workflow
        /// </summary>
        /// <param name="classifier">The identification of the classifier to check for support of the commissioning workflow</param>
        /// <returns>True if the commissioning workflow is supported otherwise false</returns>
        public bool SupportsCommissioningWorkflow(IClassifier classifier)
        {
            // A null classifier counts as unsupported rather than raising.
            if (classifier == null)
            {
                return false;
            }

            // Only the GT8 family qualifies, and then only when the product is in neither the
            // excluded GT8 list nor the LANTERIX list; every other family is rejected.
            if ((classifier.Family.Value == Gt8Family) 
                && !Products.IsOneOf(classifier, ExcludedGT8) 
                && !Products.IsOneOf(classifier, Products.LanterixDrives))
            {
                return true;
            }

            Logger.Debug($"Drive Unsupported {classifier.DeviceName}");
            return false;
        }

        /// <summary>
        /// Checks the specified device to see whether it supports the commissioning workflow
        /// </summary>
        /// <param name="device">The device to check for support of the commissioning workflow</param>
        /// <returns>True if the commissioning workflow is supported otherwise false</returns>
        public bool SupportsCommissioningWorkflow(IDevice device)
        {
            // Covers both a null device and a device with no classifier.
            if (device?.Classifier == null)
            {
                return false;
            }

            return this.SupportsCommissioningWorkflow(device.Classifier);
        }

        /// <summary>
        /// Create a cloned version of the specified device, containing the same information 
        /// but with all the value providers offline (represents the same actual device data) 
        /// </summary>
        /// <param name="device">The device to be cloned</param>
        /// <returns>The cloned device</returns>
        public IDevice CreateOfflineClone(IDevice device)
        {
            // device must be non-null, since its classifier is read before any check; a null clone
            // falls through to the error log and null is returned.
            var clone = DeviceSupportProvider.DeviceProvider.GetDevice(device.Classifier);
            if (clone != null)
            {
                // Create an empty parameter file
                clone.OpenValueProvider(new ParameterFile(clone) { CommsAddress = FindAddress(device) });

                // Copy device parameters and option parameters
                clone.Region = device.Region;
                // Mode and model come from the source so that the defaults applied next match its
                // configuration.
                clone.Mode = device.Mode;
                // Matched by value against the clone's own model list; when nothing matches, Model
                // becomes null.
                clone.Model = clone.Models.FirstOrDefault(m => m.Value == device.Model.Value);
                // Defaulting runs before the slots and parameters are copied, so the copied values
                // are not overwritten by defaults.
                clone.Default(device.Region);

                // Copy the display name
                clone.DisplayName = device.DisplayName;

                // Copy the option details
                foreach (var slot in device.Slots)
                {
                    if (slot.Device != null)
                    {
                        // Options are fitted before parameters are copied, because the recursive
                        // copy looks up each option on the clone's matching slot.
                        this.SetSlotDevice(clone, slot.Number, slot.Device.Classifier);
                    }
                }

                // Copies only the listed comms, security and name parameters, not the full
                // parameter set.
                CopyParametersFromSource(device, clone);
            }
            else
            {
                Logger.Error("Failed to clone");
            }

            // Clears the modified flags so that the copy steps above do not leave the clone marked
            // as edited by the user.
            clone?.ResetModifiedByUser();

            return clone;
        }

        /// <summary>
        /// Makes the specified device match the reference device
        /// </summary>
        /// <param name="device">The device to be updated</param>
        /// <param name="refDevice">The reference device</param>
        /// <returns>Boolean to indicate success/out-come</returns>
        public bool MakeDeviceMatch(IDevice device, IDevice refDevice)
        {
            // Returns false, and changes nothing, when either device is null.
            if (refDevice != null && device != null)
            {
                // Copy Mode and Region
                device.Model = refDevice.Model;
                device.Region = refDevice.Region;
                // Mode is applied after the region so that it is set against the reference region,
                // and defaults are reset before the non-default values are replayed.
                device.SetMode(refDevice.Mode, refDevice.Region);
                device.Default(refDevice.Region);

                // Copy parameter changes
                foreach (var paramChange in GetNonDefaultChanges(refDevice))
                {
                    // Parameters are matched by name; a name the target lacks is skipped silently.
                    var localParam = device.Parameter(paramChange.Name);
                    if(localParam != null)
                    {
                        localParam.Value = paramChange.Value;
                    }
                }

                // Iterate through all slot options, copying parameter changes
                foreach (var slot in refDevice.Slots)
                {
                    // Called through the shared core instance rather than this object; a null
                    // classifier empties the target slot, so the target's slot layout ends up
                    // matching the reference.
                    Core.DeviceServices.SetSlotDevice(device, slot.Number, slot.Device?.Classifier);
                    
                    if (slot.Device != null)
                    {
                        foreach (var paramChange in GetNonDefaultChanges(slot.Device))
                        {
                            // Null-propagates because the slot assignment above may have refused
                            // the option, leaving no device to write to.
                            var localParam = device.Slot(slot.Number)?.Device?.Parameter(paramChange.Name);
                            if (localParam != null)
                            {
                                localParam.Value = paramChange.Value;
                            }
                        }
                    }
                }

                // Update offline property collection - if provider supports it
                var devicePropertyProvider = device.ValueProvider as IPropertyCollection;
                if (devicePropertyProvider != null)
                {
                    var refDevicePropertyProvider = refDevice.ValueProvider as IPropertyCollection;
                    if (refDevicePropertyProvider != null)
                    {
                        // Clear all local properties first
                        foreach (var localProperty in devicePropertyProvider.PropertyCollection.ToList())
                        {
                            // ToList takes a snapshot, so properties can be removed while the
                            // collection is being walked.
                            devicePropertyProvider.RemoveProperty(localProperty.Name);
                        }

                        // Then copy the reference properties in
                        foreach (var refProperty in refDevicePropertyProvider.PropertyCollection)
                        {
                            // Property sync runs only when both value providers expose property
                            // collections; otherwise the target keeps its existing properties.
                            devicePropertyProvider.SetProperty(refProperty);
                        }
                    }
                }

                device.ResetModifiedByUser();
                return true;                
            }

            return false;
        }

        /// <summary>
        /// Create an offline device disregarding details of the hardware it represents. Uses the specified information
        /// for identifying type and operating mode only.
        /// </summary>
        /// <param name="family">The family identification</param>
        /// <param name="derivative">The derivative identification</param>
        /// <param name="mode">The drive mode for the new device</param>
        /// <returns>The newly created device</returns>
        public IDevice CreateOfflineDevice(int family, int derivative, DriveModes mode)
        {
            // Throws if the provider returns no device for the family and derivative, because the
            // result is used without a null check.
            Logger.Trace($"Creating offline device: ProductID={family}.{derivative} Mode={mode}");
            // Create a device of the specified type
            var device = DeviceSupportProvider.DeviceProvider.GetDevice(family, derivative);

            // Ensure the device is the correct mode
            var matchedMode = device.Modes.FirstOrDefault(c => c.Value == (int)mode);

            // Create a parameter file for the device
            device.OpenValueProvider(new ParameterFile(device) { CommsAddress = CommsAddress.Parse("(192.168.1.100).0") });
            // Required options must be fitted after the parameter file is opened, since AddOption
            // is written only when the value provider is a parameter file.
            AddRequiredOptions(device);

            // Set the device mode
            device.SetMode(matchedMode, device.Region);

            // Set default values
            device.Default(device.Region, DefaultScope.All);

            return device;
        }

        /// <summary>
        /// Creates a device that operates from the data in the specified parameter file
        /// </summary>
        /// <param name="file">The parameter file to be used to create and populate the device</param>
        /// <returns>The created device</returns>
        public IDevice CreateOfflineDevice(IParameterFile file)
        {
            if (file?.Classifier != null)
            {
                Logger.Trace($"Creating offline device: Product={file.Classifier.DeviceName} Mode={file.Mode}");

                // Create a device of the specified type
                var device = DeviceSupportProvider.DeviceProvider.GetDevice(file.Classifier);

                if (device != null)
                {
                    // Add the parameter file as its provider
                    device.OpenValueProvider(file);

                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates an online device from the specified connection settings
        /// </summary>
        /// <param name="settings">The connection settings to be used to create the device</param>
        /// <returns>The created device</returns>
        public IDevice CreateOnlineDevice(ConnectionSettings settings)
        {
            // A missing connection manager gives a null connection, which is then handed to
            // GetDevice unchecked.
            var manager = SystemInstances.GetInstance<IConnectionManager>("");

            var connection = manager?.GetConnection(settings, InitialConnectionState.Open);
            var newDevice = DeviceSupportProvider.DeviceProvider.GetDevice(connection);
            if (newDevice == null)
            {
                (connection as IDisposable)?.Dispose();
                return null;
            }

            newDevice.OpenValueProvider(connection);

            return newDevice;
        }

        /// <summary>
        /// Gets the drive section proxy for the underlying device type
        /// </summary>
        /// <typeparam name="TProxyType">The proxy type to be returned</typeparam>
        /// <param name="device">The device to extract the proxy from</param>
        /// <returns>The proxy extracted from the device if it exists otherwise null</returns>
        public TProxyType GetDeviceProxy<TProxyType>(IDevice device)
            where TProxyType : IProxy
        {
            // The proxy is chosen by comparing the type's simple name, so a requested type that
            // only implements one of these interfaces falls into default and gets null.
            switch(typeof(TProxyType).Name)
            {
                case nameof(IDriveProxy):
                {
                    IDriveProxy proxy = null;

                    switch(device.Classifier.Family.Value)
                    {
                        case Gt8Family: 
                            // Elevator products in the GT8 family use the elevator drive adapter
                            // instead of the GT8 one.
                            if (Products.ElevatorDrives.Contains(device.Classifier.Product.Value))
                            {
                                proxy = new ElevatorDriveProxy(device);
                            }
                            else
                            {
                                proxy = new Gt8DriveProxy(device);
                            }

                            break;
                        
                        case OlympianFamily:
                            proxy = new OlympianDriveProxy(device);
                            break;
                        
                        case OlympianRefreshFamily:
                            proxy = new OlympianRefreshDriveProxy(device);
                            break;

                        default:
                            // An unknown family yields default (null) rather than an exception.
                            return default;
                    }

                    return (TProxyType)(object)proxy;                    
                }

                case nameof(IAutoTuneProxy):
                {
                    IAutoTuneProxy proxy = null;

                    switch(device.Classifier.Family.Value)
                    {
                        case Gt8Family: 
                            if (Products.ElevatorDrives.Contains(device.Classifier.Product.Value))
                            {
                                // Elevator GT8 drives pair the elevator drive adapter with the
                                // Olympian control adapter inside the Olympian auto-tune adapter.
                                proxy = new OlympianAutotuneProxy(new ElevatorDriveProxy(device), new OlympianDriveControlProxy(device));
                            }
                            else
                            {
                                proxy = new GT8AutotuneProxy(new Gt8DriveProxy(device), new Gt8DriveControlProxy(device));
                            }

                            break;
                        
                        case OlympianFamily:
                            proxy = new OlympianAutotuneProxy(new OlympianDriveProxy(device), new OlympianDriveControlProxy(device));
                            break;
                        
                        case OlympianRefreshFamily:
                            proxy = new OlympianAutotuneProxy(new OlympianRefreshDriveProxy(device), new OlympianRefreshDriveControlProxy(device));
                            break;

                        default:
                            return default;
                    }

                    return (TProxyType)(object)proxy;
                }

                case nameof(IDriveControlProxy):
                {
                    IDriveControlProxy proxy = null;

                    switch(device.Classifier.Family.Value)
                    {
                        case Gt8Family: 
                            if (Products.ElevatorDrives.Contains(device.Classifier.Product.Value))
                            {
                                // Elevator GT8 drives use the Olympian control adapter, the same
                                // one their auto-tune pairing uses.
                                proxy = new OlympianDriveControlProxy(device);
                            }
                            else
                            {
                                proxy = new Gt8DriveControlProxy(device);
                            }

                            break;
                        
                        case OlympianFamily:
                            proxy = new OlympianDriveControlProxy(device);
                            break;
                        
                        case OlympianRefreshFamily:
                            proxy = new OlympianRefreshDriveControlProxy(device);
                            break;

                        default:
                            return default;
                    }

                    return (TProxyType)(object)proxy;
                }

                default:
                    return default;
            }
        }

        /// <summary>
        /// Gets the different versions associated with a specific classifier
        /// </summary>
        /// <param name="device">The device to be checked</param>
        /// <returns>The list of device identification details for device versions</returns>
        public IEnumerable<IClassifier> GetDeviceVersions(IClassifier device)
        {
            // A null classifier gives null, not an empty sequence.
            return device == null ? null : DeviceSupportProvider.DeviceProvider.Versions(device);
        }

        /// <summary>
        /// Sets the device for a specified slot
        /// </summary>
        /// <param name="parent">The parent device</param>
        /// <param name="slotNumber">The slot</param>
        /// <param name="classifier">The classifier data for the device to be assigned</param>
        /// <returns>The device created and assigned to the option slot</returns>
        public IDevice SetSlotDevice(IDevice parent, int slotNumber, IClassifier classifier)
        {
            // Deassign device from slot
            if (classifier == null)
            {
                // Classifier null means clearing the slot; the option is also removed from the
                // parameter file so the two stay in step.
                var slot = parent?.Slot(slotNumber);

                if (slot?.Device != null)
                {
                    (parent.ValueProvider as IParameterFile)?.RemoveOption(slotNumber);
                    slot.Device = null;
                }

                return null;
            }          

            var option = parent?.Slot(slotNumber);
            // Prohibited classifiers and unknown slot numbers leave the slot unchanged and return
            // null.
            if ((option != null) && (!option.Prohibited.Contains(classifier)))
            {
                // Check if this is already the same device
                if ((option.Device != null) && option.Device.Classifier.EqualsIgnoreVersion(classifier))
                {
                    // Null here means nothing changed: the same option is already fitted, with
                    // version ignored.
                    return null;
                }

                // Create option device
                var newDevice = DeviceSupportProvider.DeviceProvider.GetDevice(classifier);

                // If it is a parameter file then add comms or option data
                if (parent.ValueProvider is IParameterFile deviceFile)
                {
                    // The new device is assigned and defaulted only when the parent is backed by a
                    // parameter file; for other providers it is created and returned without being
                    // placed in the slot.
                    deviceFile?.AddOption(slotNumber, classifier);
                    option.Device = newDevice;

                    newDevice.Default(parent.Region);
                }

                // Return the option device
                return newDevice;
            }

            return null;
        }

        /// <summary>
        /// Gets the name of an option from the specified product information
        /// </summary>
        /// <param name="optionId">The unique option identification</param>
        /// <returns>The option name or in case of not finding name a default to option identifier</returns>
        public string GetOptionName(int optionId)
        {
            var option = DeviceSupportProvider.DeviceProvider.Products().FirstOrDefault(p => p.Product.Value == optionId);
            if (option != null)
            {
                // The name comes from the last entry the provider lists among the versions.
                var optionVersion = DeviceSupportProvider.DeviceProvider.Versions(option)?.LastOrDefault();
                if (optionVersion != null)
                {
                    return optionVersion.DeviceName;
                }
            }

            return $"Option {optionId}";
        }

        /// <summary>
        /// Gets the name of the drive from the specified family and derivative details
        /// </summary>
        /// <param name="family">Unique drive family identification</param>
        /// <param name="derivative">Unique drive derivative identification</param>
        /// <returns>The drive name or in case of not finding name a default to drive identifier</returns>
        public string GetDriveName(int family, int derivative)
        {
            var drive = DeviceSupportProvider.DeviceProvider.Products().FirstOrDefault(p => (p.Family.Value == family) && (p.Product.Value == derivative));
            if (drive != null)
            {
                var driveVersion = DeviceSupportProvider.DeviceProvider.Versions(drive)?.LastOrDefault();
                if (driveVersion != null)
                {
                    return driveVersion.DeviceName;
                }
            }

            return $"Drive {family}.{derivative}";
        }

        /// <summary>
        /// Gets the brake rating data for specified drive
        /// </summary>
        /// <param name="device">The drive to fetch the information for</param>
        /// <returns>The brake rating data for the drive model, or an empty entry if none is found</returns>
        public BrakeDataEntry GetBrakeRatingData(IDevice device)
        {
            // Only GT8 family drives choose a file; for other families the name stays empty, so
            // the resource name ends in a bare dot and the lookup finds no stream.
            var brakeDataFileName = string.Empty;

            //Get the xml file based on the Product
            if (device.Classifier.Family.Value == Gt8Family)
            {
                if (Products.IsOneOf(device.Classifier, Products.DigitaxHDDrives))
                {
                    brakeDataFileName += "DHDBrakeRatingData.xml";
                }
                else
                {
                    brakeDataFileName += "GT8BrakeRatingData.xml";
                }
            }
            //Load the xml file from the embedded resources and find the entry for the model
            Assembly asm = GetType().Assembly;
            // The resource name is built from this type's namespace, so the embedded XML must sit
            // under the matching BrakeRatingData folder.
            var resourceName =  GetType().Namespace + ".BrakeRatingData." + brakeDataFileName;
            using (Stream stream = asm.GetManifestResourceStream(resourceName))
            {
                if (stream != null)
                {
                    var ser = new XmlSerializer(typeof(List<BrakeDataEntry>));
                    var result = (List<BrakeDataEntry>) ser.Deserialize(stream);

                    if (result != null)
                    {
                        var getBrakeData = result
                            .Where(d => d.Model == device.Model.Value);

                        if (getBrakeData.Any())
                        {
                            // Returns the first entry whose Model equals the device model value;
                            // duplicate entries after it are ignored.
                            return getBrakeData.FirstOrDefault();
                        }
                    }
                }
            }

            // Returns an empty entry rather than null when no file or model match is found.
            return new BrakeDataEntry();
        }

        /// <summary>
        /// Find the connection address of the specified device
        /// </summary>
        /// <param name="device">The device to get the address from</param>
        /// <returns>The connection address if found otherwise null</returns>
        private static CommsAddress FindAddress(IDevice device)
        {
            // A parameter file's stored address takes precedence; a live connection's settings are
            // used next; any other provider gives null.
            var deviceFile = device?.ValueProvider as IParameterFile;
            if (deviceFile != null)
            {
                return deviceFile.CommsAddress;
            }

            var connection = device?.ValueProvider as IConnection;
            if (connection != null)
            {
                return connection.Settings.Address;
            }

            return null;
        }

        /// <summary>
        /// Adds the required options to the specified device
        /// </summary>
        /// <param name="device">The device to have the required options added</param>
        private static void AddRequiredOptions(IDevice device)
        {
            // Add required options
            foreach (var slot in device.Slots)
            {
                // Picks the lowest-versioned required classifier for each slot; slots with no
                // required option are skipped.
                var requiredClassifier = slot?.Required.OrderBy(s => s.Version.Value).FirstOrDefault();
                if (requiredClassifier != null)
                {
                    var option = DeviceSupportProvider.DeviceProvider.GetDevice(requiredClassifier);

                    if (option != null)
                    {
                        // Add the new slot to the file
                        if (device.ValueProvider is IParameterFile deviceFile)
                        {
                            // The file entry uses the created option's classifier, which may
                            // differ from the one requested.
                            deviceFile.AddOption(slot.Number, option.Classifier);
                        }

                        slot.Device = option;

                        if (device.ValueProvider is IParameterFile)
                        {
                            option.Default(device.Region);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets all parameters whose values are non-default
        /// </summary>
        /// <param name="device">The device to be checked</param>
        /// <returns>The list of parameters that are non-default</returns>
        private static IEnumerable<IParameter> GetNonDefaultChanges(IDevice device)
        {
            // Menu 0 parameters are excluded from the sync; this uses reference inequality unless
            // the value type overloads !=.
            return device.Parameters.Where(p => ((p.MenuNumber != 0) && (p.Value != p.Default)));
        }

        /// <summary>
        /// Copies parameters from one device to a destination device 
        /// </summary>
        /// <param name="source">The source device containing the information to be copied</param>
        /// <param name="clone">The destination device to copy information to</param>
        private static void CopyParametersFromSource(IDevice source, IDevice clone)
        {
            var paramsToCopy = new List<string>();
            // Only drives recurse into their slots; options have no nested slots to copy.
            var slotRequired = true;

            // Device types other than Drive and Option copy nothing but still recurse into their
            // slots.
            switch (source.Classifier.DeviceType)
            {
                case DeviceType.Drive:
                    paramsToCopy.AddRange(DriveGeneralCloneParameterNames);
                    paramsToCopy.AddRange(DriveCommsCloneParameterNames);
                    break;

                case DeviceType.Option:
                    slotRequired = false;
                    paramsToCopy.AddRange(OptionCommsCloneParameterNames);
                    break;
            }

            foreach (var paramName in paramsToCopy)
            {
                var param = source.Parameter(paramName);
                // Only values that differ from the default are copied, so the clone keeps its own
                // defaults elsewhere.
                if ((param != null) && (param.Value != param.Default))
                {
                    var clonedParam = clone.Parameter(paramName);
                    if (clonedParam != null)
                    {
                        clonedParam.Value = param.Value;
                    }
                }
            }

            if (slotRequired)
            {
                foreach (var slot in source.Slots)
                {
                    if (slot.Device != null)
                    {
                        // The clone's slot may be empty, passing null; the recursion would then
                        // fail on clone.Parameter, so the slots must already have been fitted by
                        // the caller.
                        CopyParametersFromSource(slot.Device, clone.Slot(slot.Number)?.Device);
                    }
                }
            }
        }
    }
}
