/*
 * Turns an offline drive into an online one by opening a connection from the drive's own
 * connection settings and asking the device manager to build a drive on it. GetConnection does the
 * connecting and probing and returns null on every failure, including exceptions.
 * FindConnectedDrive can optionally warn the user, with the drive's comms address, when no online
 * drive results.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.Project.Drives.Strings;

namespace FenveZa.Virgo.Project.Drives.Tools
{
    [Export(typeof(IConnectedDriveFinder))]
    public class ConnectedDriveFinder : IConnectedDriveFinder
    {
        [Import]
        private IDeviceManager _deviceManager;

        [Import]
        private IConnectionManager _connectionManager;

        [Import]
        private ICommsAddressDescriber _commsAddressDescriber;


        public IDevice FindConnectedDrive(IDevice offlineDrive)
        {
            // Same as the two-argument overload, but never shows a warning.
            return FindConnectedDrive(offlineDrive, false);
        }

        public IDevice FindConnectedDrive(IDevice offlineDrive, bool showWarningMessage)
        {
            IDevice drive = GetOnlineDrive(offlineDrive);

            if (drive == null && showWarningMessage)
            {
                ShowFailedToConnectMessage(offlineDrive);
            }

            return drive;
        }

        public IConnection GetConnection(IDevice offlineDrive)
        {
            // Defaults to an online initial state and the default connection options.
            return this.GetConnection(offlineDrive, InitialConnectionState.Online, ConnectionOptions.Default);
        }

        public IConnection GetConnection(IDevice offlineDrive, InitialConnectionState initialState,
            ConnectionOptions connectionOptions)
        {
            try
            {
                // A drive that carries no connection settings cannot be connected and yields null.
                IConnectionSettingsProvider settingsProvider = offlineDrive as IConnectionSettingsProvider;
                if (settingsProvider == null)
                {
                    return null;
                }

                // Sets the onboard comms protocol on the drive's settings before they are handed
                // to the connection manager.
                settingsProvider.Settings.TargetCommsProtocol = FenveZa.Identification.TargetCommsProtocol.Onboard;

                IConnection connection = this._connectionManager.GetConnection(
                    settingsProvider.Settings, initialState, connectionOptions);

                if (connection == null)
                {
                    return null;
                }

                if (connection.IsOnline &&
                    connection.Status != ConnectionStatus.DeviceIdentifyFailed)
                {
                    // Make sure the connection is valid by calling GetValue, blocks until timeout though
                    connection.GetValue(1, 0);
                }

                // A connection that is not online, or whose device could not be identified
                // (possibly as a result of the probe above), is terminated and null is returned in
                // its place.
                if (!connection.IsOnline ||
                    connection.Status == ConnectionStatus.DeviceIdentifyFailed)
                {
                    connection.Terminate();

                    return null;
                }

                return connection;
            }
            catch (Exception)
            {
            }

            // Reached only when an exception was thrown above; it is swallowed and reported as
            // null like any other failure.
            return null;
        }

        private IDevice GetOnlineDrive(IDevice offlineDrive)
        {
            IDevice onlineDrive = null;
            IConnection connection = GetConnection(offlineDrive);

            if (connection != null)
            {
                // A drive object is created only for a usable connection; otherwise null is
                // returned.
                onlineDrive = _deviceManager.CreateDrive(connection);
            }

            return onlineDrive;
        }

        private void ShowFailedToConnectMessage(IDevice offlineDrive)
        {
            // The warning text is formatted with the offline drive's comms address description.
            string commsAddress = _commsAddressDescriber.GetCommsAddressDescription(offlineDrive);

            MessageDialog.Warning(string.Format(SR.DriveConnectionError, commsAddress),
                SR.DriveConnectionErrorTitle);
        }
    }
}
