using System;

namespace FenveZa.Connection
{
    /// <summary>
    /// Represents a paired event for a bluetooth device
    /// </summary>
    public class BluetoothDevicePairedEventArgs : EventArgs
    {
        /// <summary>
        /// Returns a bool stating if the BluetoothDevice is paired
        /// </summary>
        /// <remarks>
        /// Being ERROR_ALREADY_PAIRED still usese the device for the session
        /// </remarks>
        public bool Paired => PairStatus == T_PAIR_STATUS.SUCCESS || PairStatus == T_PAIR_STATUS.ERROR_ALREADY_PAIRED;

        /// <summary>
        /// Returns the <see cref="T_PAIR_STATUS"/> of the device
        /// </summary>
        public T_PAIR_STATUS PairStatus { get; }

        /// <summary>
        /// Returns the bluetooth address of the device
        /// </summary>
        public ulong BleAddress { get; }

        /// <summary>
        /// Initialises a new <see cref="BluetoothDevicePairedEventArgs"/> with the required values
        /// </summary>
        /// <param name="bleAddress">The bluetooth address of the device to be paired</param>
        /// <param name="pairStatus">The pair status of the <see cref="BluetoothDevicePairedEventArgs"/></param>
        public BluetoothDevicePairedEventArgs(ulong bleAddress, T_PAIR_STATUS pairStatus)
        {
            // Paired is derived from PairStatus alone. SUCCESS and ERROR_ALREADY_PAIRED both count
            // as paired, so a device that was already paired is still used for the session.
            BleAddress = bleAddress;
            PairStatus = pairStatus;
        }
    }
}
