/*
 * Serves the drive proxy interface by routing each call to the drive or to one of its option-slot
 * devices and running it synchronously on an ActionLoop. Success is judged from the static
 * CommsDevice.Status, which every device shares. Each call therefore sets it to OK and reads it
 * straight after the drive call, inside the same loop action. Connect starts the loop, Disconnect
 * and ClearLoop stop it, and AddParameterToLoop queues a repeating read whose changes are reported
 * to a client.
 */
using System;
using System.Collections.Generic;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Parameters;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    public class EcmpDriveProxy : ICommsDriveProxy
    {
        readonly CommsDrive _drive;
        bool _connected;
        private INotifyConnectionState _notifyConnectionState;
        private readonly ActionLoop _loop = new ActionLoop();

        /// <summary>
        /// Only the primary part of the address is kept, and CommsDrive builds option devices for
        /// slots 1 to 4 on that address.
        /// </summary>
        public EcmpDriveProxy(Protocol protocol, CommsAddress address)
        {
            _drive = new CommsDrive(protocol,
                new CommsAddress(address.PrimaryAddress));
        }

        /// <summary>
        /// Slot 0 is the drive; any other slot indexes the option list at slot - 1, so a slot
        /// outside 0 to 4 throws ArgumentOutOfRangeException.
        /// </summary>
        private CommsDevice DeviceForSlot(int slot)
        {
            CommsDevice device = null;
            if (slot == 0)
            {
                device = _drive;
            }
            else
            {
                device = _drive.OptionSlot(slot);
            }
            return device;
        }

        public bool WriteParameter(ParameterNumberAndValue value)
        {
            CommsDevice.Status = T_RESPONSE_STATUS.RESPONSE_OK;
            var device = DeviceForSlot(value.Id.Slot); 
            // The value goes through the double overload, so it is written as floating point
            // rather than as a fixed-point integer.
            return SyncDoAndCheckStatus(() => device.WriteParameter(value.Id.Menu, value.Id.Parameter, (double)value.Value));
        }

        /// <summary>
        /// Runs the drive call on the loop and returns true when it leaves the status ok.
        /// </summary>
        private bool SyncDoAndCheckStatus(Action call)
        {
            bool ok = false;
            _loop.SyncDo(() =>
            {
                CommsDevice.Status = T_RESPONSE_STATUS.RESPONSE_OK;
                call();
                ok = CommsDevice.Status == T_RESPONSE_STATUS.RESPONSE_OK;
                return true;
            });
            return ok;
        }

        public ParameterNumberAndValue ReadParameter(ParameterNumber parameterId)
        {
            CommsDevice.Status = T_RESPONSE_STATUS.RESPONSE_OK;
            var device = DeviceForSlot(parameterId.Slot); 
            // Starts as Unknown, so the caller gets this placeholder unless the loop action
            // assigns a read value.
            ParameterNumberAndValue pValueAndStatus = new ParameterNumberAndValue(parameterId, PValue.Unknown);
            _loop.SyncDo(() =>
            {
                CommsDevice.Status = T_RESPONSE_STATUS.RESPONSE_OK;
                // Any status other than OK, whatever its cause, is reported as
                // InvalidParameterNumber alongside the number read.
                pValueAndStatus.Value = new PValue(device.ParameterValue(parameterId.Menu, parameterId.Parameter), 
                    CommsDevice.Status == T_RESPONSE_STATUS.RESPONSE_OK ? 
                    ValueStatus.StatusOk : 
                    ValueStatus.InvalidParameterNumber);
                return true;
            });
            return pValueAndStatus;
        }

        public ParameterNumberAndValue ReadParameter(int slot, int menu, int parameter)
        {
            return ReadParameter(new ParameterNumber(slot, menu, parameter));
        }

        /// <summary>
        /// Reads one parameter at a time in list order, each with its own online/offline cycle, so
        /// the result matches the input in length and order.
        /// </summary>
        public List<ParameterNumberAndValue> ReadParameterList(List<ParameterNumber> parameterIDs)
        {
            var values = new List<ParameterNumberAndValue>();
            foreach (var id in parameterIDs)
            { 
                var value = ReadParameter(id);
                values.Add(value);
            }
            return values;
        }

        public List<bool> WriteParameterList(List<ParameterNumberAndValue> parameterValues)
        {
            // Keeps writing after a failure, so each flag lines up with its input entry.
            var values = new List<bool>();
            foreach (var value in parameterValues)
            {
                bool ret = WriteParameter(value);
                values.Add(ret);
            }
            return values;
        }

        /// <summary>
        /// A null list counts as not OK and an empty list counts as OK; the scan stops at the first
        /// entry whose value status is not OK.
        /// </summary>
        public bool AllOk(List<ParameterNumberAndValue> valuesAndStatus)
        {
            var ok = true;
            if (valuesAndStatus == null)
            {
                ok = false;
            }
            else
            {
                foreach (var value in valuesAndStatus)
                {
                    if (!(value.Value.StatusOk))
                    {
                        ok = false;
                        break;
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Returns true when the drive call leaves the status ok.
        /// </summary>
        public bool WriteFile(string destinationPath, byte[] contents)
        {
            CommsDevice.Status = T_RESPONSE_STATUS.RESPONSE_OK;

            // Always targets the drive itself, whatever the slot; CommsDevice.WriteFile leaves the
            // status OK only when the file is reported as accepted.
            return SyncDoAndCheckStatus(() => _drive.WriteFile(destinationPath, contents));
        }

        public bool Connect()
        {
            // The client is told before the loop starts, and this method always returns true.
            if (_notifyConnectionState != null)
                _notifyConnectionState.NotifyConnectionState(this,ConnectionState.Connected);
            _loop.Go();
            return true;
        }

        public bool Disconnect()
        {
            if (_notifyConnectionState != null)
                _notifyConnectionState.NotifyConnectionState(this, ConnectionState.Disconnected);
            _loop.Stop();
            return true;
        }

        public void SetNotifyConnectionClient(INotifyConnectionState notifyConnectionState)
        {
            _notifyConnectionState = notifyConnectionState;
        }

        public bool AddParameterToLoop(INotifyParameterValueAndStatus client,
            object tag, ParameterNumber parameter)
        {
            // These locals are captured by the loop action and persist between its runs, holding
            // the last reported ok flag and value.
            bool firstTime = true;
            PValue oldValue = 0;
            bool wasOk = false;
            _loop.ASyncDo(() => 
                {
                    var status = ReadParameter(parameter);
                    if (client != null)
                    {
                        // Reports on the first read and afterwards only when the ok flag or the
                        // value changes; returning null means there is nothing to report on this
                        // run.
                        if (firstTime || (wasOk != status.Value.StatusOk || (PValue)status.Value.Value != oldValue))
                        {
                            firstTime = false;
                            wasOk = status.Value.StatusOk;
                            oldValue = status.Value;
                            return () =>
                                {
                                    client.NotifyParameterValueAndStatus(this, tag, status);
                                }; 
                        }
                    }
                    return null;
                }, 
                () => client.NotifyDisconnected(this, tag)
            );
            return true;
        }
        
        /// <summary>
        /// Stops the loop as Disconnect does, but without notifying the connection client.
        /// </summary>
        public void ClearLoop()
        {
            _loop.Stop();
        }
    }
}
