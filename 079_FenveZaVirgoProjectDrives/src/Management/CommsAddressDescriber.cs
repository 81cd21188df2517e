namespace FenveZa.Virgo.Project.Drives.Management
{
    using System.ComponentModel.Composition;

    using FenveZa.CommsServer;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.ProjectActivity.Drives.Management;
    using Strings;
    using Protocol = FenveZa.Connection.Protocol;

    /// <summary>
    /// The implementation of an <see cref="ICommsAddressDescriber"/>.
    /// </summary>
    [Export(typeof(ICommsAddressDescriber))]
    public class CommsAddressDescriber : ICommsAddressDescriber
    {
        /// <summary>
        /// The description for an IP Address protocol object.
        /// </summary>
        private readonly string _ipAddressFormat = SR.IpAddressFormat;

        /// <summary>
        /// The description for an IP Address and port.
        /// </summary>
        private readonly string _ipAddressAndPortFormat = SR.IpAddressAndPortFormat;

        /// <summary>
        /// The description format for an RTU Address protocol object.
        /// </summary>
        private readonly string _rtuAddressFormat = SR.RtuAddressFormat;

        /// <summary>
        /// Gets the description of the comms address for display on devices using the <see cref="Protocol"/> information
        /// provided.
        /// </summary>
        /// <param name="commsAddress">The comms address.</param>
        /// <returns>
        /// The description of the <see cref="CommsAddress"/> provided.
        /// </returns>
        public string GetCommsAddressDescription(CommsAddress commsAddress)
        {
            // Checks run in order, so an address flagged as more than one kind is described by the
            // first matching check.
            if (commsAddress.IsBluetoothAddress)
            {
                return commsAddress.DisplayStringNoSlot;
            }

            if (commsAddress.IsIPAddress)
            {
                // Uses the address-and-port format, while a discovered drive uses the address-only
                // format.
                return string.Format(_ipAddressAndPortFormat, commsAddress.IPAddressAndPort);
            }

            if (commsAddress.IsTwinCATADSAddress)
            {
                return commsAddress.DisplayStringNoSlot;
            }

            // Every address not matched above, including Modbus, is shown as an RTU address with
            // its COM port.
            return string.Format(_rtuAddressFormat, commsAddress.PrimaryAddress, commsAddress.ComPort); 
        }

        /// <summary>
        /// Gets the description of the comms address for display on devices using the <see cref="DiscoveredDrive" />
        /// information provided.
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        /// <returns>The description of the <see cref="CommsAddress" /> extracted from the <see cref="DiscoveredDrive" /> provided.
        /// </returns>
        public string GetCommsAddressDescription(DiscoveredDrive discoveredDrive)
        {
            switch (discoveredDrive.Address.Protocol)
            {
                case Protocol.IPAddress:
                    {
                        // Brackets are stripped from the primary address before it is put into the
                        // IP address format.
                        string ipAddress = discoveredDrive.Address.PrimaryAddress.Replace("(", "").Replace(")", "");
                        return string.Format(_ipAddressFormat, ipAddress);
                    }

                case Protocol.BluetoothProtocol:
                    {
                        // Bluetooth drives are described by their MAC address alone, with no
                        // format string.
                        return discoveredDrive.Address.MACAddress;
                    }

                case Protocol.TwinCATAds:
                    {
                        return discoveredDrive.Address.DisplayStringNoSlot;
                    }

                default:
                    {
                        // The default case passes the primary address as an integer and the COM
                        // port from the drive's protocol, not from its address.
                        return string.Format(_rtuAddressFormat, discoveredDrive.Address.PrimaryAddressAsInteger, discoveredDrive.Protocol.ComPort);
                    }
            }
        }

        /// <summary>
        /// Gets the description of the comms address for display on devices using the <see cref="IDevice" />
        /// information provided.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The description of the <see cref="CommsAddress" /> extracted from the <see cref="IDevice" /> provided.
        /// </returns>
        public string GetCommsAddressDescription(IDevice device)
        {
            // Devices without live connection settings fall back to the comms address stored in
            // their parameter file, if any.
            var settingsProvider = device as IConnectionSettingsProvider;
            if (settingsProvider == null)
            {
                var fileProvider = device.ValueProvider as IParameterFile;
                if (fileProvider == null || fileProvider.CommsAddress == null)
                {
                    // No connection settings and no file address give an empty string, never null.
                    return string.Empty;
                }

                return GetCommsAddressDescription(fileProvider.CommsAddress);
            }

            switch (settingsProvider.Settings.Protocol)
            {
                case Protocol.Modbus:
                case Protocol.BluetoothProtocol:
                case Protocol.IPAddress:
                case Protocol.TwinCATAds:
                    {
                        return GetCommsAddressDescription(settingsProvider.Settings.Address);
                    }

                // Protocols not listed above give an empty description rather than falling into
                // the RTU format.
                default:
                    {
                        return string.Empty;
                    }
            }
        }
    }
}
