/*
 * Declares the device catalogue and factory. Properties list the databases and supported
 * classifiers, the Create methods build drives, options or basic devices, and query methods report
 * regions, modes, models, slot options, support and local defaults.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Database;
using FenveZa.Slots;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Creates drives, options and basic devices from the device databases, and lists the supported
    /// devices with their models, modes and regions.
    /// </summary>
    public interface IDeviceManager
    {
        IEnumerable<IDeviceDatabase> DeviceDatabases { get; }

        IEnumerable<IClassifier> SupportedDevices { get; }

        IEnumerable<IClassifier> SupportedDrives { get; }

        IEnumerable<IClassifier> SupportedOptions { get; }

        /// <summary>
        /// Maps each drive group header to the list of classifiers under it.
        /// </summary>
        IDictionary<IDriveGroupHeader, IList<IClassifier>> GroupedDrives { get; }

        bool IsInitialised { get; }

        /// <summary>
        /// Drives can be created from a classifier, a configuration, a value provider or connection
        /// settings; only the classifier and configuration forms also take a name and path.
        /// </summary>
        IDrive CreateDrive(IClassifier classifier);

        IDrive CreateDrive(IClassifier classifier, string name, string path);

        IDrive CreateDrive(IDeviceConfiguration configuration);

        IDrive CreateDrive(IDeviceConfiguration configuration, string name, string path);

        IDrive CreateDrive(IValueProvider valueProvider);

        IDrive CreateDrive(ConnectionSettings connectionSettings);

        IOption CreateOption(IClassifier classifier);

        IDevice CreateBasicDevice(IClassifier classifier);

        IDevice CreateBasicDevice(IDeviceConfiguration configuration);

        IDevice CreateBasicDevice(IValueProvider valueProvider);

        IDevice CreateBasicDevice(ConnectionSettings settings);

        void Initialise();

        IClassifier GetDeviceTypeInfo(string name);

        IEnumerable<IRegion> GetAvailableRegionsForDevice(IClassifier classifier);

        IEnumerable<IMode> GetAvailableModesForDevice(IClassifier classifier);

        IEnumerable<IModel> GetAvailableModelsForDevice(IClassifier classifier);

        IEnumerable<IClassifier> GetAvailableSlotOptions(ISlot slot, bool latestVersionOnly);

        bool IsClassifierSupported(IClassifier classifier);

        bool IsClassifierSupportedByOEM(IClassifier classifier);

        /// <summary>
        /// Takes raw derivative and family ids, the same pair that GetSupportedDevice accepts.
        /// </summary>
        bool IsProductDerivativeSupportedByOEM(int derivativeId, int familyId);

        bool IsLatestVersion(IClassifier classifier);

        IClassifier GetSupportedDevice(int derivativeId, int familyId);

        int GetLocalSupplyFrequency();

        /// <summary>
        /// Takes the candidate regions and returns a single region code as a long.
        /// </summary>
        long GetLocalDefaultRegionCode(IEnumerable<IRegion> possibleRegions);
    }
}
