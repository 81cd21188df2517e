/*
 * Converts between the communications server's discovery types and this service layer's types. One
 * pair of methods maps a discovered drive, with each of its option modules, into a DiscoveredDrive
 * whose connection settings come from protocol and address. The other method turns
 * DiscoveryServiceSettings into network explorer arguments, choosing which COM ports to scan and
 * an optional fixed baud rate.
 */
using System;
using System.Linq;
using FenveZa.CommsServer;
using FenveZa.Services.Devices.Connections.Discovery;
using DiscoveredDrive = FenveZa.Services.Devices.Connections.Discovery.DiscoveredDrive;
using NodeDiscoveredEventArgs = FenveZa.Services.Devices.Connections.Discovery.NodeDiscoveredEventArgs;

namespace FenveZa.Services.Connections.ConnectionManager.Discovery
{
    /// <summary>
    /// Discover Helper methods
    /// </summary>
    internal static class DiscoveryHelpers
    {
        /// <summary>
        /// Creates from communications server object.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns></returns>
        public static NodeDiscoveredEventArgs CreateFromCommsServerObject(CommsServer.NodeDiscoveredEventArgs arg)
        {
            // Delegates the drive mapping to the overload below and wraps its result in the
            // service layer's event args.
            return new NodeDiscoveredEventArgs(CreateFromCommsServerObject(arg.Node as CommsServer.DiscoveredDrive));
        }

        /// <summary>
        /// Creates from communications server object.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <returns></returns>
        public static DiscoveredDrive CreateFromCommsServerObject(CommsServer.DiscoveredDrive drive)
        {
            var result = new DiscoveredDrive(ConnectionHelpers.CreateConnectionSettingsFromProtocol(drive.Protocol, drive.Address), drive.DriveType, drive.Derivative, drive.FactoryFitOptionID);

            // Each option module gets connection settings built from its own protocol and address,
            // together with its slot and option IDs.
            foreach (var option in drive.OptionModules)
            {
                result.AddOption(ConnectionHelpers.CreateConnectionSettingsFromProtocol(option.Protocol, option.Address), option.SlotID, option.OptionID);
            }
            return result;
        }

        /// <summary>
        /// Creates the explorer arguments.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="settings"/> is <c>null</c>.</exception>
        public static NetworkExplorerArguments CreateExplorerArguments(DiscoveryServiceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            var ports = new System.Collections.Generic.List<COMPort>();
            BaudRate.T_BAUD_RATE? baudRate = null;

            // The baud rate stays null unless a specific one is requested; the setting's numeric
            // value is cast directly to the enum.
            if (settings.RtuSettings.UseSpecificBaudRate)
                baudRate = (BaudRate.T_BAUD_RATE)settings.RtuSettings.SpecificBaudRate;

            // A port number above zero scans only that port; zero or less scans every port
            // ComPortHelper reports, all sharing the same baud rate, which may be null.
            if (settings.RtuSettings.SpecificComPort > 0)
                ports.Add(new COMPort { PortNumber = settings.RtuSettings.SpecificComPort, BaudRate = baudRate });
            else
            {
                var availableComPorts = ComPortHelper.GetPorts();
                ports.AddRange(availableComPorts.Select(availableComPort => new COMPort { PortNumber = availableComPort.PortNumber, BaudRate = baudRate }));
            }

            return new NetworkExplorerArguments
            {
                OnProtocol = settings.Protocol == DiscoveryProtocols.All ? NetworkExplorerArguments.T_EXPLORE.ALL : (NetworkExplorerArguments.T_EXPLORE)settings.Protocol,
                RTUArguments = new NetworkExplorerRTUArguments {ComPorts =  ports, FromRTUNode = settings.RtuSettings.FromRtuNode, ToRTUNode = settings.RtuSettings.ToRtuNode}
            };
        }
    }
}
