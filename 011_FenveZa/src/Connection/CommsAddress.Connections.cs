using FenveZa.Utils.AddressFormat;

namespace FenveZa.Connection
{
    /// <summary>
    /// Members the connection manager (041) and the project commands (086) use.
    /// </summary>
    public partial class CommsAddress
    {
        /// <summary>
        /// The Bluetooth device address of a Bluetooth address as a number (the MAC address bits); 0 for other protocols.
        /// </summary>
        public ulong PrimaryAddressAsLong => IsBluetoothAddress ? MacAddressFormat.MacAddressToULong(_primary) : 0;
    }
}
