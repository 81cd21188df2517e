/*
 * Pairs and unpairs Bluetooth LE devices through the Windows Bluetooth API, and asks CTeCMP about
 * pairing, connection and connected devices. Pair attaches Pairing_Requested for the span of one
 * PairAsync call and stores the target address in a static field so the handler can build
 * PinRequestEventArgs. The handler accepts confirm-only requests itself and otherwise asks the
 * EnterPairingPin subscriber for a PIN. Windows result codes are translated to the library's own
 * T_PAIR_STATUS and T_UNPAIR_STATUS values, and UnPair does its lookup and unpairing
 * synchronously.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using FenveZa.Connection;
using FenteVio;
using Newtonsoft.Json;

namespace FenveZa.CommsServer
{
    public class BluetoothLEUtilities
    {
        /// <summary>
        /// When set, the PIN request is run on this context with Send, so Pairing_Requested waits
        /// for the subscriber to return a PIN before continuing.
        /// </summary>
        private static SynchronizationContext _syncContext;

        /// <summary>
        /// Address of the device being paired, written by Pair just before PairAsync and read by
        /// Pairing_Requested when it builds the PIN event arguments.
        /// </summary>
        private static UInt64 _pairingAddress;

        /// <summary>
        /// Delegate used to capture the pairing code when enter pairing PIN event is raised.
        /// </summary>
        /// <param name="sender">The pairing object raising the request.</param>
        /// <param name="args">The name and address identifying the device being paired.</param>
        public delegate string PinHandler(object sender, PinRequestEventArgs args);

        /// <summary>
        /// Event raised when pairing a BT LE device, supply the pin to this event.
        /// </summary>
        public static event PinHandler EnterPairingPin;

        /// <summary>
        /// Convert windows DevicePairingResultStatus to corresponding T_PAIR_STATUS 
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private static T_PAIR_STATUS PairingStatus(DevicePairingResultStatus status)
        {
            // Each listed Windows status has its own counterpart; any status not listed here
            // becomes PAIR_STATUS_FAILED.
            switch (status)
            {
                case DevicePairingResultStatus.Paired:
                    return T_PAIR_STATUS.PAIR_STATUS_PAIRED;
                case DevicePairingResultStatus.NotReadyToPair:
                    return T_PAIR_STATUS.PAIR_STATUS_NOT_READY_TO_PAIR;
                case DevicePairingResultStatus.NotPaired:
                    return T_PAIR_STATUS.PAIR_STATUS_NOT_PAIRED;
                case DevicePairingResultStatus.AlreadyPaired:
                    return T_PAIR_STATUS.PAIR_STATUS_ALREADY_PAIRED;
                case DevicePairingResultStatus.ConnectionRejected:
                    return T_PAIR_STATUS.PAIR_STATUS_CONNECTION_REJECTED;
                case DevicePairingResultStatus.TooManyConnections:
                    return T_PAIR_STATUS.PAIR_STATUS_TOO_MANY_CONNECTIONS;
                case DevicePairingResultStatus.HardwareFailure:
                    return T_PAIR_STATUS.PAIR_STATUS_HARDWARE_FAILURE;
                case DevicePairingResultStatus.AuthenticationTimeout:
                    return T_PAIR_STATUS.PAIR_STATUS_AUTHENTICATION_TIMEOUT;
                case DevicePairingResultStatus.AuthenticationNotAllowed:
                    return T_PAIR_STATUS.PAIR_STATUS_AUTHENTICATION_NOT_ALLOWED;
                case DevicePairingResultStatus.AuthenticationFailure:
                    return T_PAIR_STATUS.PAIR_STATUS_AUTHENTICATION_FAILURE;
                case DevicePairingResultStatus.NoSupportedProfiles:
                    return T_PAIR_STATUS.PAIR_STATUS_NO_SUPPORTED_PROFILES;
                case DevicePairingResultStatus.ProtectionLevelCouldNotBeMet:
                    return T_PAIR_STATUS.PAIR_STATUS_PROTECTION_LEVEL_COULD_NOT_BE_MET;
                case DevicePairingResultStatus.AccessDenied:
                    return T_PAIR_STATUS.PAIR_STATUS_ACCESS_DENIED;
                case DevicePairingResultStatus.InvalidCeremonyData:
                    return T_PAIR_STATUS.PAIR_STATUS_INVALID_CEREMONY_DATA;
                case DevicePairingResultStatus.PairingCanceled:
                    return T_PAIR_STATUS.PAIR_STATUS_PAIRING_CANCELED;
                case DevicePairingResultStatus.OperationAlreadyInProgress:
                    return T_PAIR_STATUS.PAIR_STATUS_OPERATION_ALREADY_IN_PROGRESS;
                case DevicePairingResultStatus.RequiredHandlerNotRegistered:
                    return T_PAIR_STATUS.PAIR_STATUS_REQUIRED_HANDLER_NOT_REGISTERED;
                case DevicePairingResultStatus.RejectedByHandler:
                    return T_PAIR_STATUS.PAIR_STATUS_REJECTED_BY_HANDLER;
                case DevicePairingResultStatus.RemoteDeviceHasAssociation:
                    return T_PAIR_STATUS.PAIR_STATUS_REMOTE_DEVICE_HAS_ASSOCIATION;
                default:
                    return T_PAIR_STATUS.PAIR_STATUS_FAILED;
            }
        }

        /// <summary>
        /// Convert windows DeviceUnpairingResultStatus to corresponding T_UNPAIR_STATUS 
        /// </summary>
        /// <param name="unpairingStatus"></param>
        /// <returns></returns>
        private static T_UNPAIR_STATUS UnpairingStatus(DeviceUnpairingResultStatus unpairingStatus)
        {
            // Only four outcomes are mapped one to one; any other unpairing status is reported as
            // UNPAIR_STATUS_FAILED.
            switch (unpairingStatus)
            {
                case DeviceUnpairingResultStatus.Unpaired:
                    return T_UNPAIR_STATUS.UNPAIR_STATUS_UNPAIRED;
                case DeviceUnpairingResultStatus.AlreadyUnpaired:
                    return T_UNPAIR_STATUS.UNPAIR_STATUS_ALREADY_UNPAIRED;
                case DeviceUnpairingResultStatus.OperationAlreadyInProgress:
                    return T_UNPAIR_STATUS.UNPAIR_STATUS_OPERATION_ALREADY_IN_PROGRESS;
                case DeviceUnpairingResultStatus.AccessDenied:
                    return T_UNPAIR_STATUS.UNPAIR_STATUS_ACCESS_DENIED;
                default:
                    return T_UNPAIR_STATUS.UNPAIR_STATUS_FAILED;
            }
        }

        /// <summary>
        /// Pair to a LE bluetooth device.
        /// First need to scan for devices and then pair.
        /// Pairing success won't guarantee connection is established.
        /// LE connections are established on the fly.
        /// Pairing is just a requirement for setting up a LE connection.
        /// </summary>
        /// <param name="address">Hardware bluetooth address of the device</param>
        public static async Task<T_PAIR_STATUS> Pair(UInt64 address)
        {
            // A null result means no device was found for this address, which skips the inner
            // block and ends in PAIR_STATUS_FAILED_DEVICE_NOT_FOUND.
            var bluetoothLEDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(address);
            try
            {
                if (bluetoothLEDevice != null)
                {
                    DeviceInformationPairing pairing = bluetoothLEDevice.DeviceInformation.Pairing;
                    // An already paired device is not paired again; the method returns
                    // PAIR_STATUS_ALREADY_PAIRED without raising any PIN request.
                    if (!pairing.IsPaired)
                    {
                        //for BT LE devices, PairAsync will always throw pairing requested event
                        _pairingAddress = address;
                        // The handler is attached only around this one PairAsync call and detached
                        // in the finally block, so repeated calls to Pair do not pile up
                        // subscriptions.
                        pairing.Custom.PairingRequested += Pairing_Requested;
                        try
                        {
                            // Offering both ConfirmOnly and ProvidePin lets the device choose
                            // either ceremony; Pairing_Requested accepts the first directly and
                            // needs a PIN for the second.
                            var pairingStatus = await pairing.Custom.PairAsync(DevicePairingKinds.ConfirmOnly | DevicePairingKinds.ProvidePin);
                            return PairingStatus(pairingStatus.Status);
                        }
                        finally
                        {
                            pairing.Custom.PairingRequested -= Pairing_Requested;
                        }
                    }
                    else
                    {
                        return T_PAIR_STATUS.PAIR_STATUS_ALREADY_PAIRED;
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns and any exception from
                // PairAsync, so the device object is always released.
                bluetoothLEDevice?.Dispose();
            }
            return T_PAIR_STATUS.PAIR_STATUS_FAILED_DEVICE_NOT_FOUND;
        }

        /// <summary>
        /// Unpair to a LE bluetooth device.
        /// </summary>
        /// <param name="address">Hardware bluetooth address of the device</param>
        public static T_UNPAIR_STATUS UnPair(UInt64 address)
        {
            // Blocks the calling thread until the device lookup finishes, unlike Pair, which
            // awaits it.
            var bluetoothLEDevice = BluetoothLEDevice.FromBluetoothAddressAsync(address).GetAwaiter().GetResult();
            try
            {
                if (bluetoothLEDevice != null)
                {
                    DeviceInformationPairing pairing = bluetoothLEDevice.DeviceInformation.Pairing;
                    if (pairing.IsPaired)
                    {
                        // Also blocks; the Windows unpairing result is translated by
                        // UnpairingStatus.
                        var unpairingStatus = pairing.UnpairAsync().GetAwaiter().GetResult();
                        return UnpairingStatus(unpairingStatus.Status);
                    }
                    else
                    {
                        return T_UNPAIR_STATUS.UNPAIR_STATUS_ALREADY_UNPAIRED;
                    }
                }
            }
            finally
            {
                bluetoothLEDevice?.Dispose();
            }
            return T_UNPAIR_STATUS.UNPAIR_STATUS_FAILED_DEVICE_NOT_FOUND;
        }

        private static void Pairing_Requested(DeviceInformationCustomPairing sender, DevicePairingRequestedEventArgs args)
        {
            // Confirm-only requests need no user input, so they are accepted at once and the PIN
            // event is not raised.
            if (args.PairingKind == DevicePairingKinds.ConfirmOnly)
            {
                args.Accept();
                return;
            }
            // The name comes from the Windows device information and the address from the static
            // field set by Pair.
            var pinArgs = new PinRequestEventArgs(args.DeviceInformation.Name, _pairingAddress);
            string pin = String.Empty;
            // With no subscriber the PIN stays empty and the request is not answered here.
            if (EnterPairingPin != null)
            {
                if (_syncContext != null)
                {
                    _syncContext.Send(_ =>
                    {
                        pin = EnterPairingPin.Invoke(sender, pinArgs);
                    }, null);
                }
                else
                {
                    pin = EnterPairingPin.Invoke(sender, pinArgs);
                }
            }

            // A null or empty PIN skips Accept, so only a non-empty PIN from the subscriber is
            // passed on; any exception from Accept is caught and ignored, leaving the outcome to
            // the status PairAsync returns.
            if (!string.IsNullOrEmpty(pin))
            {
                try
                {
                    args.Accept(pin);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sends a wink to the device through a new CTeCMP instance; any exception is caught and
        /// discarded, so the caller gets no sign of success or failure.
        /// </summary>
        public static void Wink(UInt64 bluetoothLEAddress)
        {
            try
            {
                new CTeCMP().BLEWink(bluetoothLEAddress);
            }
            catch { }
        }


        /// <summary>
        /// Returns if a registered bluetooth connection is paired or not
        /// </summary>
        /// <param name="bluetoothLEAddress">The COMMS Address in (Hex) format, including BT Prefix</param>
        /// <returns></returns>
        public static bool IsPaired(UInt64 bluetoothLEAddress)
        {
            // The underlying call returns a number; any non-zero value is reported as paired.
            return new CTeCMP().BLEIsPaired(bluetoothLEAddress) != 0;
        }

        /// <summary>
        /// Returns if a registered bluetooth connection is connected or not
        /// </summary>
        /// <param name="bluetoothLEAddress"></param>
        /// <returns></returns>
        public static bool IsConnected(UInt64 bluetoothLEAddress)
        {
            // Same rule as IsPaired: non-zero means connected.
            return new CTeCMP().BLEIsConnected(bluetoothLEAddress) != 0;
        }

        /// <summary>
        /// Returns a dictionary of all connected BLE devices
        /// 
        /// Key:    BT Address
        /// Value:  Device Name
        /// </summary>
        /// <returns></returns>
        public static Dictionary<UInt64, string> GetConnectedDevices()
        {
            // The device list arrives as JSON text whose object keys are the addresses, so
            // {"123":"Name"} yields key 123 mapped to "Name".
            string data = new CTeCMP().BLEGetConnectedDevices();

            Dictionary<ulong, string> connectedDevices = new Dictionary<UInt64, string>();

            // A null string leaves the empty dictionary in place, so the caller gets an empty
            // collection rather than null.
            if (data != null)
            {
                connectedDevices = JsonConvert.DeserializeObject<Dictionary<ulong, string>>(data);
            }

            return connectedDevices;
        }

        public static bool IsValidBLEAddress(string bleAddressStr, out CommsAddress address)
        {
            // The out address is always assigned, even when the text is not a valid Bluetooth
            // address; only the return value says whether it can be used.
            address = CommsAddress.CreateBluetoothAddress(bleAddressStr);
            return address.IsValid && address.IsBluetoothAddress;
        }
    }

    /// <summary>
    /// EventArgs for raising PIN entry event.
    /// </summary>
    public class PinRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are set once in the constructor and are read-only after that.
        /// </summary>
        public String Name { get; }
        public UInt64 Address { get; }

        public PinRequestEventArgs(String name, UInt64 address)
        {
            Name = name;
            Address = address;
        }
    }
}
