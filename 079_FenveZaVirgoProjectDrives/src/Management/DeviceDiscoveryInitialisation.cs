/*
 * Sets up device discovery at application startup and decides which newly discovered devices are
 * accepted. The startup task points the shared discovery service at a filter file in the data
 * files folder and a settings file in the user app data folder. It also gives the service the
 * device data provider and attaches a handler that checks each discovery. If user settings hold a
 * non-zero comms timeout extension, that value is applied to the connection manager. The ready
 * task does nothing.
 */
namespace FenveZa.Virgo.Project.Drives.Management
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;

    using FenveZa.ActivityShell.Application;
    using FenveZa.ActivityShell.Application.Settings;
    using FenveZa.ActivityShell.Application.Systems;
    using FenveZa.Comms.Discovery;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;

    using NLog;

    /// <summary>
    /// Discovery service initialisation startup task
    /// </summary>
    [Export(typeof(IApplicationStartupTask))]
    public class DeviceDiscoveryInitialisation : IApplicationStartupTask
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        // Discovery file name constants
        private const string DiscoveryFilterFile = "discovery.flt";
        private const string DiscoverySettingsFile = "DeviceDiscoverySettings.xml";
        /// <summary>
        /// Lazy imports put off creating the device manager and device data provider until they are
        /// first used.
        /// </summary>
        [Import]
        private Lazy<IDeviceManager> _deviceManager;
        /// <summary>
        /// With AllowDefault, this import and the user settings import may be null, so the timeout
        /// setup checks both before using them.
        /// </summary>
        [Import(AllowDefault = true)]
        private IConnectionManager _connectionManager;
        [Import("UserSettings", AllowDefault = true)]
        private ISettings _userSettings;
        [Import]
        private Lazy<IDeviceDataProvider> _deviceDataProvider;

        #region IApplicationStartupTask Members

        /// <summary>
        /// Execute the task
        /// </summary>
        public void ExecuteApplicationStartupTask()
        {
            // Enable the discovery service
            DiscoveryManager.DiscoveryService.DiscoveryFilterFile = Path.Combine(SystemInfo.DataFilesPath, DiscoveryFilterFile);
            DiscoveryManager.DiscoveryService.DeviceDiscovered += FilterDiscoveredDevices;
            DiscoveryManager.DiscoveryService.SetDeviceDataProvider(_deviceDataProvider?.Value);
            DiscoveryManager.SetDiscoverySettingsFile(Path.Combine(SystemInfo.UserAppDataFilesPath, DiscoverySettingsFile));

            // Setup timeout extension
            if (_connectionManager != null && _userSettings != null)
            {
                int timeoutExtension = _userSettings.ReadInt("Comms.TimeoutExtension", 0);
                // Zero is both the default when the setting is missing and the value that is
                // skipped, so the connection manager keeps its own extension unless the user has
                // set one.
                if (timeoutExtension != 0)
                {
                    _connectionManager.TimeoutExtension = timeoutExtension;
                }
            }
        }

        /// <summary>
        /// Execute Task
        /// </summary>
        public void ExecuteApplicationReadyTask()
        {
        }

        #endregion

        private void FilterDiscoveredDevices(object sender, DeviceDiscoveredEventArgs e)
        {
            // Unreachable devices and repeat reports are left unchanged, so each device is checked
            // only when it is first found.
            if (e.IsUnreachable || !e.NewlyDiscovered)
            {
                return;
            }

            var discovered = e.Device as INetworkScanDrive;
            if (discovered != null)
            {
                // Get the classifier for this device
                IClassifier classifier = _deviceManager.Value.GetSupportedDevice(discovered.CommsDiscoveredDrive.Derivative, discovered.CommsDiscoveredDrive.DriveType);
                Log.Info("Device supported check: Family={1}, Product={0}, Found classifier={2}",
                    discovered.CommsDiscoveredDrive.Derivative,
                    discovered.CommsDiscoveredDrive.DriveType,
                    classifier == null ? "NONE - NOT SUPPORTED" : classifier.ToString());
                if (classifier == null)
                {
                    // Classifier not found - device not supported.
                    e.Validity = DeviceValidity.Invalid;
                    return;
                }

                // A device that has a classifier but fails the OEM check is marked NotSupported
                // rather than Invalid. A device that passes keeps the validity it arrived with.
                if (!_deviceManager.Value.IsClassifierSupportedByOEM(classifier))
                {
                    Log.Info("Device is not supported in this application variant");
                    e.Validity = DeviceValidity.NotSupported;
                }
            }
            else
            {
                // Without the INetworkScanDrive details there is no derivative or drive type to
                // look up a classifier, so the device is treated as invalid.
                e.Validity = DeviceValidity.Invalid;
            }
        }
    }
}
