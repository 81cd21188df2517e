/*
 * Streams recorded parameter values from one or more drives to a single consumer, choosing for
 * each drive between an on-drive scope and repeated parameter reads. StartProvidingValuesFor
 * groups the requested parameter IDs into one ECMPDevice per slot address. It then starts a worker
 * thread that moves each device out of PRE_SETUP by trying its scope methods in turn. After that,
 * progress is event-driven: _CommsUser_Response handles version-check and read replies, while
 * StreamStatus and ScopeRecord take calls for each device's Scope01Handler. A device entering
 * FAILED through SetDeviceState while running stops every device and reports one reason to the
 * consumer, and samples from either path reach it scaled by each ID's decimal places.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using FenveZa.Connection;
using FenveZa.CommsServer;

namespace FenveZa.Scope
{
    /// <summary>
    /// Each Scope01Handler created here is given this instance, and StreamStatus and ScopeRecord
    /// map the handler they are given back to its device.
    /// </summary>
    public class ECMPCommunicationsProvider : ISeriesDataProvider, IScope01Handler
    {
        /// <summary>
        /// The Devices attached
        /// </summary>
        private List<ECMPDevice> _devices = new List<ECMPDevice>();
        /// <summary>
        /// Kept from the last start call and passed to the constructor of each ECMPDevice created
        /// for an address.
        /// </summary>
        private ConnectionSettings _connectionSettings;
        /// <summary>
        /// Comms address
        /// </summary>
        private CommsSeriesAddress _commsAddress;
        /// <summary>
        /// The masterconsumer
        /// </summary>
        private ISeriesDataConsumer _consumer;
        /// <summary>
        /// SampleRate
        /// </summary>
        private int _sampleRate250usPeriods;

        /// <summary>
        /// Menu number for firmware version.
        /// </summary>
        private int _firmwareVersionMenu = -1;
        /// <summary>
        /// Parameter number for firmware version.
        /// </summary>
        private int _firmwareVersionParameter = -1;

        /// <summary>
        /// worker thread
        /// </summary>
        private Thread _workerThread;
        /// <summary>
        /// Set once devices are built and cleared by StopProvidingValues. SetDeviceState reports a
        /// failure to the consumer only while this is true, so after the first failure later ones
        /// are stored without another report.
        /// </summary>
        private bool _running;

        /// <summary>
        /// Entry point of the worker thread. The result of StartDevices is not used here, so
        /// failures surface only through the consumer's IndicateError.
        /// </summary>
        private void RunCommsOnThread()
        {
            StartDevices();
        }

        /// <summary>
        /// Finds or creates the device for an address, so all data IDs on the same drive slot share
        /// one device.
        /// </summary>
        private ECMPDevice GetDeviceForAddress(SeriesAddress address)
        {
            // Reusing a matching device is what puts several data IDs on the same slot into one
            // device; a new device is made only when no existing address equals this one.
            ECMPDevice device = FindDeviceForAddress(address);
            if (device != null) return device;

            ECMPDevice newDevice = new ECMPDevice(_connectionSettings);
            newDevice.Address = address;
            _devices.Add(newDevice);
            return newDevice;
        }

        /// <summary>
        /// Returns null when no device has this address.
        /// </summary>
        private ECMPDevice FindDeviceForAddress(SeriesAddress address)
        {
            // Matching goes through the address type's Equals, which lets StreamStatus look up a
            // device with a freshly built address wrapping the handler's address.
            return _devices.FirstOrDefault(d => d.Address.Equals(address));
        }

        /// <summary>
        /// Used by the response event to find which device a reply belongs to; returns null when no
        /// device holds this comms user.
        /// </summary>
        private ECMPDevice GetDeviceForUser(ASynchronousCommsUser commsUser)
        {
            ECMPDevice foundDevice = null;
            foreach (ECMPDevice device in _devices)
            {
                if (device.CommsUser.Equals(commsUser))
                {
                    foundDevice = device;
                    break;
                }
            }

            return foundDevice;
        }

        /// <summary>
        /// Compares with == against the handler each device was given in SetupScope01Handler;
        /// returns null when none matches.
        /// </summary>
        private ECMPDevice GetDeviceForScopeHandler(Scope01Handler handler)
        {
            ECMPDevice foundDevice = null;
            foreach (ECMPDevice device in _devices)
            {
                if (device.Scope01Handler == handler)
                {
                    foundDevice = device;
                    break;
                }
            }

            return foundDevice;
        }

        /// <summary>
        /// Returns true as soon as one device is FAILED; with no devices the answer is false.
        /// </summary>
        private bool AnyDevicesFailed()
        {
            bool anyFailed = false;
            foreach(ECMPDevice device in _devices)
            {
                if (device.DeviceState == ECMPDevice.T_DEVICE_STATE.FAILED)
                {
                    anyFailed = true;
                    break;
                }
            }

            return anyFailed;
        }

        /// <summary>
        /// Central place for state changes that can end a recording; a null device is ignored
        /// entirely.
        /// </summary>
        private void SetDeviceState(ECMPDevice device, ECMPDevice.T_DEVICE_STATE deviceState, StopRecordingReason? stopReason = null)
        {
            if (device != null)
            {
                // Stopping happens before the new state is stored, and StopProvidingValues clears
                // _running, so only the first failure in a run stops devices and calls
                // IndicateError.
                if ((deviceState == ECMPDevice.T_DEVICE_STATE.FAILED) && (_running))
                {
                    StopProvidingValues(); //stop the recording
                    // A failure passed without a reason is reported as
                    // FAILED_NEXT_COMMS_UNSPECIFIED.
                    _consumer.IndicateError(stopReason == null ? StopRecordingReason.FAILED_NEXT_COMMS_UNSPECIFIED : (StopRecordingReason)stopReason);
                }
                device.DeviceState = deviceState;
            }
        }

        /// <summary>
        /// Only ONE_BYTE maps to BYTE; every other recorder size becomes WORD.
        /// </summary>
        private static Scope01ChannelDefinition.T_DATA_SIZE ToScopeDataSize(ParameterRecorderDefinition.T_DATA_SIZE value)
        {
            return value == ParameterRecorderDefinition.T_DATA_SIZE.ONE_BYTE ? Scope01ChannelDefinition.T_DATA_SIZE.BYTE : Scope01ChannelDefinition.T_DATA_SIZE.WORD;
        }

        /// <summary>
        /// Setup Scope 01 handler in one call
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool SetupScope01Handler(ECMPDevice device)
        {
            // Creates a new Scope01Handler on the device's comms user and registers channels in
            // DataIDs order. The first eight positions become analogue channels with their own
            // size, and later positions become digital channels, which accept only one-byte
            // parameters. A channel add that fails, or any wider parameter past the eighth, stops
            // the loop and returns false without calling SetupScope. With ten IDs, positions eight
            // and nine must both be ONE_BYTE for setup to succeed.
            bool ok = true;
            device.Scope01Handler = new Scope01Handler(device.CommsUser, this);
            device.Scope01Handler.SampleRate = _sampleRate250usPeriods;
            // Counts positions, not added channels, so an ID with a null Parameter still uses up
            // one of the eight analogue positions.
            int counter = 0;
            foreach (ParameterDataID item in device.DataIDs)
            {
                if (item.Parameter != null)
                {
                    if (counter < 8)
                    {
                        ok = device.Scope01Handler.AddAnalogueChannel(item.Parameter.Slot, item.Parameter.Menu, item.Parameter.Parameter, ToScopeDataSize(item.Parameter.DataSize), 0);
                    }
                    else
                    {
                        if (item.Parameter.DataSize == ParameterRecorderDefinition.T_DATA_SIZE.ONE_BYTE)
                        {
                            ok = device.Scope01Handler.AddDigitalChannel(item.Parameter.Slot, item.Parameter.Menu, item.Parameter.Parameter);
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    if (!ok) break;
                }
                counter++;
            }
            if (ok)
            {
                // Success is STATUS_OK from SetupScope on the device's comms address; nothing is
                // sent when a channel could not be added.
                ok = device.Scope01Handler.SetupScope(device.CommsAddress) == T_STATUS.STATUS_OK;
            }
            return ok;
        }

        /// <summary>
        /// Sends one asynchronous read of at most ten parameters. The reply arrives in
        /// _CommsUser_Response, which calls this again, so reads form a continuous chain. Slot 0
        /// parameters use the menu-and-parameter form of AddParameter; others include the slot.
        /// </summary>
        private bool SetupECMPReads(ECMPDevice device)
        {
            bool ok = false;
            ECMPReadRequest request = new ECMPReadRequest();

            // Up to ten IDs fit in one request and are read together every time, leaving
            // PreviousRequestEndIndex untouched.
            if (device.DataIDs.Count <= 10)
            {
                foreach (ParameterDataID item in device.DataIDs)
                {
                    if (item.Parameter.Slot == 0)
                    {
                        request.AddParameter(item.Parameter.Menu, item.Parameter.Parameter);
                    }
                    else
                    {
                        request.AddParameter(item.Parameter.Slot, item.Parameter.Menu, item.Parameter.Parameter);
                    }
                }
            }
            else
            {
                // With more than ten IDs the list is read in windows starting at
                // PreviousRequestEndIndex. For 23 IDs the requests cover positions 0 to 9, then 10
                // to 19, then 20 to 22. At that point the end of the list resets the index to 0
                // and ends the shorter request, and the next one starts again at 0.
                while (request.Parameters.Count < 10)
                {
                    if (device.DataIDs.Count > device.PreviousRequestEndIndex)
                    {
                        ParameterDataID item = device.DataIDs[device.PreviousRequestEndIndex];
                        if (item.Parameter.Slot == 0)
                        {
                            request.AddParameter(item.Parameter.Menu, item.Parameter.Parameter);
                        }
                        else
                        {
                            request.AddParameter(item.Parameter.Slot, item.Parameter.Menu, item.Parameter.Parameter);
                        }
                        device.PreviousRequestEndIndex++;
                    }
                    else
                    {
                        device.PreviousRequestEndIndex = 0;
                        break;
                    }
                }
            }

            // Returns true only when Read reports STATUS_OK; the parameter values themselves come
            // later through the response event.
            if (device.CommsUser.Read(device.CommsAddress, request) == T_STATUS.STATUS_OK)
            {
                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Returns false without sending anything unless both the firmware version menu and
        /// parameter were supplied, which makes StartDevice go straight to scope setup.
        /// </summary>
        private bool InitiateVersionCheck(ECMPDevice device)
        {
            bool ok = false;

            if ((_firmwareVersionMenu != -1) && (_firmwareVersionParameter != -1))
            {
                ECMPReadRequest request = new ECMPReadRequest();
                request.AddParameter(_firmwareVersionMenu, _firmwareVersionParameter);

                if (device.CommsUser.Read(device.CommsAddress, request) == T_STATUS.STATUS_OK)
                {
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Tries to start a device with its current scope method. When that method cannot be
        /// started, the state is left as PRE_SETUP so MoveOutOfPreSetup can try the next one.
        /// </summary>
        private void StartDevice(ECMPDevice device)
        {
            if (device != null)
            {
                //reset the previous request end index each time the states are switched.
                device.PreviousRequestEndIndex = 0;

                // Without a comms address the device fails at once with
                // FAILED_INVALID_COMMS_ADDRESS, which also stops the whole recording.
                if (device.CommsAddress == null)
                {
                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_INVALID_COMMS_ADDRESS);
                }
                else
                {
                    //Setup communications
                    if (device.CommsUser == null)
                    {
                        // A comms user is created only on the first start; later retries with
                        // another scope method reuse it and its connection.
                        device.CommsUser = new ASynchronousCommsUser();
                        // Removing before adding keeps the handler attached once, so each response
                        // is handled once.
                        device.CommsUser.Response -= _CommsUser_Response; //ensure not already attached
                        device.CommsUser.Response += _CommsUser_Response;
                        // Go is attempted only when the device has a protocol; either failure
                        // marks the device FAILED, which the check below then sees.
                        if (device.Protocol == null)
                        {
                            SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_NO_CONNECTION_SETTINGS_ERROR);
                        }
                        else
                        {
                            if (device.CommsUser.Go(device.Protocol) != T_STATUS.STATUS_OK)
                            {
                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_COMMS_ERROR);
                            }
                        }
                    }

                    // Also reached after an earlier step failed, so the state is checked again
                    // before any scope method is tried.
                    if (device.DeviceState != ECMPDevice.T_DEVICE_STATE.FAILED)
                    {
                        //switch on scope method
                        switch (device.ScopeMethod)
                        {
                            // With a version parameter configured, the device waits in
                            // VERSION_CHECK and the reply decides whether the scope is used;
                            // otherwise the scope is set up directly.
                            case ECMPDevice.T_SCOPE_METHOD.EMBEDDED_SCOPE:
                                //use scope
                                if (InitiateVersionCheck(device))
                                {
                                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.VERSION_CHECK);
                                }
                                else
                                {
                                    // If setup fails the state stays PRE_SETUP, which
                                    // MoveOutOfPreSetup takes as the cue to try the next method.
                                    if (SetupScope01Handler(device))
                                    {
                                        SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.SETUP); //response will setup
                                    }
                                }
                                break;
                            // The first read is sent before the state becomes RUNNING; each later
                            // read is sent from the response handler.
                            case ECMPDevice.T_SCOPE_METHOD.ECMP_READS:
                                //use ecmp reads
                                if (SetupECMPReads(device))
                                {
                                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.RUNNING); //response will reschedule
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Move out of the PRE_SETUP state.
        /// </summary>
        /// <param name="device"></param>
        private void MoveOutOfPreSetup(ECMPDevice device)
        {
            // Keeps calling StartDevice until the device leaves PRE_SETUP. Each pass that leaves
            // it in PRE_SETUP advances to the next scope method. When there is none, the device is
            // set FAILED with FAILED_NO_VALID_SCOPING_METHOD and the loop ends.
            while (device.DeviceState == ECMPDevice.T_DEVICE_STATE.PRE_SETUP)
            {
                StartDevice(device);
                if ((device.DeviceState == ECMPDevice.T_DEVICE_STATE.PRE_SETUP) && (!device.MoveToNextScopeMethod()))
                {
                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_NO_VALID_SCOPING_METHOD);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and starts devices one after another in list order. A failure
        /// stops the recording through SetDeviceState, but this loop itself does not end early.
        /// </summary>
        private bool StartDevices()
        {
            foreach (ECMPDevice device in _devices)
            {
                MoveOutOfPreSetup(device);
            }

            // Returns true when any device ended up FAILED.
            return AnyDevicesFailed();
        }

        /// <summary>
        /// Get the address for a dataID
        /// </summary>
        /// <param name="rootAddress"></param>
        /// <param name="parameterDataID"></param>
        /// <returns></returns>
        private static CommsSeriesAddress AddressForDataID(CommsSeriesAddress rootAddress, ParameterDataID parameterDataID)
        {
            // Slot 0 and slot -1 keep the root address; any other slot produces a new address with
            // that slot. For root address A with IDs on slots 0, 3 and 3, two addresses result: A
            // itself and A on slot 3. A null ID or a null parameter also keeps the root.
            CommsSeriesAddress result = rootAddress;
            if ((parameterDataID != null) && (parameterDataID.Parameter != null))
            {
                if ((parameterDataID.Parameter.Slot != 0) && (parameterDataID.Parameter.Slot != -1)) //not the network
                {
                    //add the slot to the address and make a new address
                    result = new CommsSeriesAddress(new CommsAddress(rootAddress.Address, parameterDataID.Parameter.Slot));
                }
            }
            return result;
        }

        /// <summary>
        /// This will be called by the master Scope to start the provider.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="connectionSettings"></param>
        /// <param name="consumer"></param>
        /// <param name="sampleRate250usPeriods"></param>
        /// <param name="seriesDataIDs"></param>        
        /// <param name="firmwareVersionMenu">Menu number for firmware version.</param>
        /// <param name="firmwareVersionParameter">Parameter number for firmware version.</param>
        public void StartProvidingValuesFor(SeriesAddress address, ConnectionSettings connectionSettings, ISeriesDataConsumer consumer, int sampleRate250usPeriods, List<SeriesDataID> seriesDataIDs, int firmwareVersionMenu = -1, int firmwareVersionParameter = -1)
        {

            // Firmware and connection settings are stored before any running recording is stopped,
            // so they apply to the new devices built below.
            _firmwareVersionMenu = firmwareVersionMenu;
            _firmwareVersionParameter = firmwareVersionParameter;
            _connectionSettings = connectionSettings;

            // Stopping first detaches the response handler from every old device before the device
            // list is replaced.
            if (_running)
            {
                StopProvidingValues();
            }

            _consumer = consumer;
            _sampleRate250usPeriods = sampleRate250usPeriods;
            
            // With a null consumer, or an address that is not a CommsSeriesAddress, nothing is
            // started; the consumer field is still overwritten.
            if (consumer != null)
            {
                if (address is CommsSeriesAddress)
                {
                    _commsAddress = (CommsSeriesAddress) address;
                    // A slot of -1 is stored as 0, so the root device's address carries slot 0.
                    if (_commsAddress.Address.Slot == -1) _commsAddress.Address = new CommsAddress(_commsAddress.Address, 0); //make sure always set to 0 in this case
                    _devices = new List<ECMPDevice>(); //erase any existing devices.
                    // Only ParameterDataID entries are used; other series ID types are skipped.
                    // IDs keep their order within each device, which sets their channel positions
                    // in SetupScope01Handler.
                    foreach (SeriesDataID id in seriesDataIDs)
                    {
                        if (id is ParameterDataID)
                        {
                            ParameterDataID paramID = (ParameterDataID)id;
                            CommsSeriesAddress commsAddress = AddressForDataID(_commsAddress, paramID);
                            ECMPDevice device = GetDeviceForAddress(commsAddress);
                            device.DataIDs.Add(paramID); //Add to associated DI records
                        }
                    }

                    // _running is set before the thread starts, so a failure during startup is
                    // reported to the consumer.
                    _running = true;
                    // Device startup runs off the caller's thread; this method returns once the
                    // thread is started.
                    _workerThread = new Thread(RunCommsOnThread);
                    _workerThread.Priority = ThreadPriority.AboveNormal;
                    _workerThread.Start();
                }
            }
        }

        /// <summary>
        /// Stop recording.
        /// </summary>
        public void StopProvidingValues()
        {
            // Clearing _running first means a failure raised while devices stop is not reported
            // again.
            _running = false;
            foreach (ECMPDevice device in _devices)
            {
                // Detaching before Stop keeps replies that arrive during or after stopping from
                // reaching _CommsUser_Response.
                if (device.CommsUser != null) device.CommsUser.Response -= _CommsUser_Response; //detach handler to ensure no events out of order handled
                device.Stop();
            }
        }

        /// <summary>
        /// Convert the Parameter value to an INT32 value
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="OK">Indicates OK if successful</param>
        /// <returns></returns>
        private Int32 ToINT32(ParameterValue Value, out bool OK)
        {
            // Doubles are truncated toward zero by the cast, and unsigned values are cast to
            // Int32. Any other data type returns 0 with OK false, which both callers treat as a
            // device failure.
            Int32 result = 0;
            OK = true;
            switch (Value.DataType)
            {
                case ParameterValue.T_PARAMETER_ACCESS_DATA.BOOLEAN:
                    result = Value.BOOLEANData ? 1 : 0;
                    break;
                case ParameterValue.T_PARAMETER_ACCESS_DATA.DOUBLE:
                    result = (Int32)Value.DOUBLEData;
                    break;
                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT8:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT16:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.INT32:
                    result = Value.INTData;
                    break;
                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.UINT32:
                    result = (Int32)Value.UINTData;
                    break;
                default: //cannot deal with strings
                    OK = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Converts elapsed wall-clock time since the first read reply into 250 us periods: 1.5 s
        /// is 1500 ms, times 4 gives 6000.
        /// </summary>
        private double Elapsed250usSinceFirstRx(ECMPDevice device)
        {
            return (DateTime.Now - device.FirstValueRxTime).TotalMilliseconds * 4;
        }

        /// <summary>
        /// Linear search returning the first ID whose parameter matches slot, menu and parameter,
        /// or null.
        /// </summary>
        private ParameterDataID ForParameter(ECMPDevice device, int Slot, int Menu, int Parameter)
        {
            ParameterDataID result = null;
            foreach (ParameterDataID item in device.DataIDs)
            {
                if ((item.Parameter.Slot == Slot) && (item.Parameter.Menu == Menu) && (item.Parameter.Parameter == Parameter))
                {
                    result = item;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Get the actual parameter value from the read value - scaling it as appropriate
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private double GetParameterValue(ParameterDataID parameter, double value)
        {
            // Removes decimal places by dividing by ten once per place, so 1234 with NumberOfDPs 2
            // gives 12.34. A unipolar parameter is first converted through uint, which drops any
            // fraction before that division.
            if (parameter.UniPolar) value = (uint)value; //ensure it gets output as a positive value
            for (int i = parameter.NumberOfDPs; i > 0; i--)
            {
                value /= 10;
            }
            return value;
        }

        /// <summary>
        /// Get the time difference in MS for the specified rate.
        /// </summary>
        /// <param name="Rate"></param>
        /// <returns></returns>
        private double TimeDeltaInMsForRate(ParameterRecorderDefinition.T_RATE Rate)
        {
            // Rates not listed fall back to 1 ms.
            switch (Rate)
            {
                case ParameterRecorderDefinition.T_RATE.RATE_1MS:
                    return 1;
                case ParameterRecorderDefinition.T_RATE.RATE_250US:
                    return 0.25;
                case ParameterRecorderDefinition.T_RATE.RATE_4MS:
                    return 4;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// Get the data series values in the consumer's format from the recorded value format. This provides a
        /// translation layer between the two.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="recordedValues"></param>
        /// <returns></returns>
        private List<SeriesDataValues> ToSeriesDataValues(ECMPDevice device, List<ParameterRecordedValues> recordedValues)
        {
            // Builds one SeriesDataValues per recorded item whose slot, menu and parameter match a
            // data ID of the device; unmatched items are dropped.
            List<SeriesDataValues> result = new List<SeriesDataValues>();
            foreach (ParameterRecordedValues item in recordedValues)
            {
                ParameterDataID dataID = ForParameter(device, item.Slot, item.Menu, item.Parameter);
                if (dataID != null)
                {
                    SeriesDataValues seriesDataValue = new SeriesDataValues();
                    seriesDataValue.DataID = dataID;
                    //Calculate timestamps
                    double currentTimeStamp = item.StartTime / 4.0;
                    // StartTime is in 250 us periods, so dividing by 4 gives milliseconds: 6000
                    // becomes 1500 ms. Each further value in an item is placed one rate step
                    // later, for example 0.25 ms apart at RATE_250US.
                    double timeDelta = TimeDeltaInMsForRate(item.Rate);
                    foreach (double value in item.Values)
                    {
                        double scaledValue = GetParameterValue(dataID, value);
                        seriesDataValue.Values.Add(scaledValue);
                        seriesDataValue.TimesMs.Add(currentTimeStamp);
                        currentTimeStamp += timeDelta;
                    }
                    result.Add(seriesDataValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs each returned value, by position, with the parameter at the same position in the
        /// request. Each one becomes a single-value record stamped with the time elapsed since the
        /// first reply.
        /// </summary>
        private void ProcessECMPReadResponse(ECMPDevice device, ECMPReadResponse readResponse)
        {
            List<ParameterRecordedValues> referencedValues = new List<ParameterRecordedValues>();

            int paramIndex = 0;
            foreach (ParameterValueAndStatus value in readResponse.ParameterValues)
            {
                // More values than requested parameters fails the device with
                // FAILED_READ_FAILED_FEWER_VALUES_THAN_PARAMETERS.
                if (paramIndex < readResponse.Request.Parameters.Count)
                {
                    // A parameter that could not be read, or a value that cannot become Int32,
                    // fails the device and ends processing of this reply.
                    if (value.Status == T_PARAMETER_ACCESS_STATUS.ACCESS_OK)
                    {
                        bool OK;
                        Int32 valueAsInt32 = ToINT32(value.Value, out OK);
                        if (OK)
                        {
                            ParameterRecordedValues paramValues = new ParameterRecordedValues();
                            ParameterID paramID = readResponse.Request.Parameters[paramIndex];
                            paramValues.Slot = paramID.Slot;
                            paramValues.Menu = paramID.Menu;
                            paramValues.Parameter = paramID.Parameter;
                            // Each value takes its own elapsed time, so values from one reply
                            // carry near-equal timestamps.
                            paramValues.StartTime = Elapsed250usSinceFirstRx(device);
                            paramValues.Values = new List<double>() { valueAsInt32 };
                            referencedValues.Add(paramValues);
                        }
                        else
                        {
                            SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_INVALID_DATA_TYPE_RECEIVED);
                            break;
                        }
                    }
                    else
                    {
                        SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_COULD_NOT_READ_REQUESTED_PARAMETER);
                        break;
                    }
                    paramIndex++;
                }
                else
                {
                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_READ_FAILED_FEWER_VALUES_THAN_PARAMETERS);
                    break;
                }

            }

            // Values gathered before a failure in this reply are discarded because the device is
            // no longer RUNNING.
            if (device.DeviceState == ECMPDevice.T_DEVICE_STATE.RUNNING)
            {
                _consumer.ConsumeDataValues(ToSeriesDataValues(device, referencedValues));
            }
            
        }

        /// <summary>
        /// True only for versions strictly between 1580000 and 1600000: 1590000 returns true, while
        /// 1580000 and 1600000 return false. Such a version makes the device skip the embedded
        /// scope.
        /// </summary>
        private bool VersionHasInvalidScope01Support(int version)
        {
            bool result = false;
            if ((version < 1_6_00_00) && (version > 1_5_80_00))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Handles every reply from a device's comms user, routed by the device's current state. A
        /// successful reply drives the version check or the read chain. A failed reply during SETUP
        /// or VERSION_CHECK moves on to the next scope method, and in any other state fails the
        /// device.
        /// </summary>
        private void _CommsUser_Response(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status)
        {
            // Both guards drop replies that arrive when no consumer or device list is present.
            if (_consumer == null)
                return;

            if (_devices == null)
                return;

            // Replies from a comms user that no device holds are ignored.
            ECMPDevice device = GetDeviceForUser(user);
            if (device != null)
            {
                if (status == T_RESPONSE_STATUS.RESPONSE_OK)
                {
                    switch (device.DeviceState)
                    {
                        case ECMPDevice.T_DEVICE_STATE.VERSION_CHECK:
                            bool OK = false;
                            ECMPReadResponse response = responseData as ECMPReadResponse;
                            if (response != null)
                            {
                                // A partially OK reply is accepted only when it holds at least one
                                // value; the version is always taken from the first value.
                                if ((response.OverallStatus == T_PARAMETER_ACCESS_STATUS.ACCESS_OK) ||
                                    ((response.OverallStatus == T_PARAMETER_ACCESS_STATUS.ACCESS_PARTIALLY_OK) && (response.ParameterValues != null) && (response.ParameterValues.Count > 0)))
                                {
                                    int version = ToINT32(response.ParameterValues[0].Value, out OK);
                                    if (OK)
                                    {
                                        // A version in the excluded range resets the device to
                                        // PRE_SETUP with its next method and restarts it at once
                                        // from within this handler.
                                        if (VersionHasInvalidScope01Support(version)) //incorrectly implemented scope 01
                                        {
                                            if (device.MoveToNextScopeMethod())
                                            {
                                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.PRE_SETUP);
                                                MoveOutOfPreSetup(device);
                                            }
                                            else
                                            {
                                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_NO_VALID_SCOPING_METHOD);
                                            }
                                        }
                                        else //continue with scope
                                        {
                                            // Any other readable version goes on to scope setup,
                                            // with the same fallback to the next method if setup
                                            // fails.
                                            if (SetupScope01Handler(device))
                                            {
                                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.SETUP); //response will setup
                                            }
                                            else
                                            {
                                                if (device.MoveToNextScopeMethod())
                                                {
                                                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.PRE_SETUP);
                                                    MoveOutOfPreSetup(device);
                                                }
                                                else
                                                {
                                                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_NO_VALID_SCOPING_METHOD);
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (response.OverallStatus == T_PARAMETER_ACCESS_STATUS.ACCESS_NOT_OK)
                                {
                                    // A drive that rejects the version read is not treated as a
                                    // comms failure: the embedded scope is skipped and the next
                                    // method is tried.
                                    OK = true; // This is OK.
                                    if (device.MoveToNextScopeMethod())
                                    {
                                        SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.PRE_SETUP);
                                        MoveOutOfPreSetup(device);
                                    }
                                    else
                                    {
                                        SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_NO_VALID_SCOPING_METHOD);
                                    }
                                }
                            }

                            // OK stays false when the reply is missing, has another status, or the
                            // version is not an integer type; the device then fails with
                            // FAILED_COMMS_ERROR.
                            if (OK) { break;  }
                            else
                            {
                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_COMMS_ERROR);
                            }
                            break;

                        // A successful reply during SETUP needs no action here; the device leaves
                        // SETUP when ScopeRecord receives its first records.
                        case ECMPDevice.T_DEVICE_STATE.SETUP:
                            break;

                        // Replies that are not ECMPReadResponse objects give null here and are
                        // ignored in this state.
                        case ECMPDevice.T_DEVICE_STATE.RUNNING:
                            //These were InitiateECMPReads
                            ECMPReadResponse ecmpReadResponse = responseData as ECMPReadResponse;
                            if (ecmpReadResponse != null)
                            {
                                if ((ecmpReadResponse.OverallStatus == T_PARAMETER_ACCESS_STATUS.ACCESS_OK) ||
                                    (ecmpReadResponse.OverallStatus == T_PARAMETER_ACCESS_STATUS.ACCESS_PARTIALLY_OK))
                                {
                                    // The first successful reply fixes time zero for all later
                                    // read timestamps of this device.
                                    if (device.FirstValueRxTimeSet == false)
                                    {
                                        device.FirstValueRxTimeSet = true;
                                        device.FirstValueRxTime = DateTime.Now;
                                    }
                                    ProcessECMPReadResponse(device, ecmpReadResponse);
                                    // The next read is sent only while processing left the device
                                    // RUNNING, so a failure ends the chain.
                                    if (device.DeviceState == ECMPDevice.T_DEVICE_STATE.RUNNING)
                                    {
                                        if (!SetupECMPReads(device)) //send off again
                                        {
                                            SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_COMMS_ERROR);
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other overall status of a read reply fails the device.
                                    SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_ECMP_ADDRESS_TYPE_ERROR);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // A failure while setting up a method is not fatal while another method
                    // remains.
                    if ((device.DeviceState == ECMPDevice.T_DEVICE_STATE.SETUP) ||
                        (device.DeviceState == ECMPDevice.T_DEVICE_STATE.VERSION_CHECK))
                    {
                        if (device.MoveToNextScopeMethod())
                        {
                            SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.PRE_SETUP);
                            MoveOutOfPreSetup(device);
                        }
                        else
                        {
                            SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_NO_VALID_SCOPING_METHOD);
                        }
                    }
                    else
                    {
                        // Failed replies in RUNNING or any other state end the recording with
                        // FAILED_COMMS_ERROR.
                        SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_COMMS_ERROR);
                    }
                }
            }
        }

        /// <summary>
        /// Status callback for a device's Scope01Handler. The device is found by the handler's
        /// address, and RESPONSE_OK needs no action.
        /// </summary>
        public void StreamStatus(Scope01Handler handler, T_RESPONSE_STATUS status)
        {
            if (handler != null)
            {
                //For loss of connection, we should stop the comms.
                if (status == T_RESPONSE_STATUS.RESPONSE_LOST_CONNECTION)
                {
                    // Looking up a device by address returns null if nothing matches.
                    ECMPDevice device = FindDeviceForAddress(new CommsSeriesAddress(handler.Address));
                    // Lost connection only stops the device's comms user; the device state is not
                    // changed and nothing is reported here.
                    if ((device != null) && (device.CommsUser != null))
                    {
                        device.CommsUser.Stop();
                    }
                }
                else
                {
                    if (status != T_RESPONSE_STATUS.RESPONSE_OK)
                    {
                        ECMPDevice device = FindDeviceForAddress(new CommsSeriesAddress(handler.Address));
                        // Other error statuses matter only while the device is in SETUP, where the
                        // next scope method is tried; in any other state they are ignored.
                        if ((device != null) && (device.DeviceState == ECMPDevice.T_DEVICE_STATE.SETUP)) //a comms error
                        {
                            if (device.MoveToNextScopeMethod())
                            {
                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.PRE_SETUP);
                                device.DeviceState = ECMPDevice.T_DEVICE_STATE.PRE_SETUP; // try next method
                                MoveOutOfPreSetup(device);
                            }
                            else
                            {
                                SetDeviceState(device, ECMPDevice.T_DEVICE_STATE.FAILED, StopRecordingReason.FAILED_COMMS_ERROR);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Receives a batch of scope records with one timestamp each and forwards them to the
        /// consumer as one SeriesDataValues per data ID. Channels 0 to 7 are read as analogue and
        /// channels 8 to 15 as digital, matching the order in which SetupScope01Handler added them.
        /// </summary>
        public void ScopeRecord(Scope01Handler handler, List<Scope01Record> scopeRecords, List<double> timeStampsMs)
        {
            // A batch is ignored unless the record and timestamp counts match and at least eight
            // channel definitions exist.
            if ((scopeRecords != null) && (handler != null) && (timeStampsMs != null) && (timeStampsMs.Count == scopeRecords.Count) && (handler.SetupData.ChannelDefinitions.Count >= 8))
            {
                //we have the first 8 channels always set as analogue and the second 8 set as digital - because of the max time stamp vs size issue.
                ECMPDevice device = GetDeviceForScopeHandler(handler);
                if (device != null)
                {
                    // Set directly rather than through SetDeviceState, since this move can never
                    // be a failure.
                    device.DeviceState = ECMPDevice.T_DEVICE_STATE.RUNNING; //has definitely transitioned to running
                    // Keyed by data ID, so samples from every record in the batch accumulate in
                    // one series per ID.
                    Dictionary<ParameterDataID, SeriesDataValues> values = new Dictionary<ParameterDataID, SeriesDataValues>();

                    for (int ixTimeStamp=0;ixTimeStamp<scopeRecords.Count;ixTimeStamp++)
                    {//for each time stamp
                        Scope01Record record = scopeRecords[ixTimeStamp];
                        for (int ix=0;ix<8;ix++)
                        {//for each channel

                            // Channel definitions are mapped back to data IDs by slot, menu and
                            // parameter.
                            Scope01ChannelDefinition channeldef = handler.SetupData.ChannelDefinitions[ix];
                            //check if it is allocated and has a size
                            if ((channeldef != null) && (channeldef.RequiredDataSize != Scope01ChannelDefinition.T_DATA_SIZE.NOT_ALLOCATED) && (ix < record.ChannelData.Count))
                            {
                                //convert back to data ID
                                ParameterDataID parameterDataID = ForParameter(device, channeldef.Slot, channeldef.Menu, channeldef.Param);
                                SeriesDataValues valuesForThis;
                                if (!values.TryGetValue(parameterDataID, out valuesForThis))
                                {
                                    valuesForThis = new SeriesDataValues();
                                    valuesForThis.DataID = parameterDataID;
                                    values.Add(parameterDataID, valuesForThis);
                                }

                                //get the actual value in the channel
                                object rawValue = record.ChannelData[ix];

                                // A double is a single sample placed at the record's own
                                // timestamp.
                                if (rawValue is double)
                                {
                                    double valueAsDouble = (double)rawValue;
                                    double parameter = GetParameterValue(parameterDataID, valueAsDouble);
                                    valuesForThis.Values.Add(parameter);
                                    valuesForThis.TimesMs.Add(timeStampsMs[ixTimeStamp]);
                                }
                                else if (rawValue is Int32)
                                {


                                    // An Int32 holds several packed signed byte samples for the
                                    // same channel. They are unpacked only when the response
                                    // header has an entry for this channel.
                                    Int32 scopeValue = (Int32)rawValue;
                                    if (ix < handler.ResponseHeader.ChannelHeaderResponses.Count)
                                    {
                                        //convert from Int32 to sub payload values 
                                        //(Sero and at index 0 are the last transmitted) - times equals the header response
                                        //hence we need the negative time each time.
                                        sbyte byte0 = (sbyte)(scopeValue & 0x00FF);
                                        // Each byte is taken from its own eight bits and read as
                                        // signed. For 0x040302FF, byte0 is -1, byte1 is 2, byte2
                                        // is 3 and byte3 is 4, so the four-sample layout below is
                                        // used.
                                        sbyte byte1 = (sbyte)((scopeValue & 0xFF00) >> 8);
                                        sbyte byte2 = (sbyte)((scopeValue & 0xFF_0000) >> 16);
                                        sbyte byte3 = (sbyte)((scopeValue & 0xFF00_0000) >> 24);
                                        //Firstly, determine if it is 4 word or 3 word&byte mode
                                        //The scale is used as is to represent the values - though that means
                                        //it is truncated to 0-255 to represent 0-127 even in single byte mode

                                        double scaling = handler.ResponseHeader.ChannelHeaderResponses[ix].Scaling;
                                        // With a zero scaling replaced by 1, each sample becomes
                                        // the byte times 16777216.
                                        if (scaling == 0) scaling = 1.0; //cannot divide by zero

                                        // A byte 3 value of -128 marks the three-sample layout.
                                        // Bytes 0 to 2 are then placed at 166.6, 83.3 and 0 ms
                                        // before the record timestamp, and byte 3 is not used.
                                        if (byte3 == -128) //4 WORD mode
                                        {
                                            // For example, byte0 of 2 with scaling 33554432 gives
                                            // 2 * 16777216 / 33554432 = 1 before decimal scaling,
                                            // placed 166.6 ms before the record.
                                            double value2, value3, value4;
                                            value2 = byte0 * 16777216.0 / scaling;
                                            value2 = GetParameterValue(parameterDataID, value2);
                                            double timeStampMs2 = timeStampsMs[ixTimeStamp] - 166.6;
                                            value3 = byte1 * 16777216.0 / scaling;
                                            value3 = GetParameterValue(parameterDataID, value3);
                                            double timeStampMs3 = timeStampsMs[ixTimeStamp] - 83.3;
                                            value4 = byte2 * 16777216.0 / scaling;
                                            value4 = GetParameterValue(parameterDataID, value4);
                                            double timeStampMs4 = timeStampsMs[ixTimeStamp];
                                            valuesForThis.Values.Add(value2);
                                            valuesForThis.TimesMs.Add(timeStampMs2);
                                            valuesForThis.Values.Add(value3);
                                            valuesForThis.TimesMs.Add(timeStampMs3);
                                            valuesForThis.Values.Add(value4);
                                            valuesForThis.TimesMs.Add(timeStampMs4);
                                        }
                                        else
                                        {
                                            // Otherwise all four bytes are samples, placed in byte
                                            // order at 187.5, 125 and 62.5 ms before the record
                                            // timestamp and at it.
                                            double value1, value2, value3, value4;
                                            value1 = byte0 * 16777216.0 / scaling;
                                            value1 = GetParameterValue(parameterDataID, value1);
                                            double timeStampMs1 = timeStampsMs[ixTimeStamp] - 187.5;
                                            value2 = byte1 * 16777216.0 / scaling;
                                            value2 = GetParameterValue(parameterDataID, value2);
                                            double timeStampMs2 = timeStampsMs[ixTimeStamp] - 125.0;
                                            value3 = byte2 * 16777216.0 / scaling;
                                            value3 = GetParameterValue(parameterDataID, value3);
                                            double timeStampMs3 = timeStampsMs[ixTimeStamp] - 62.5;
                                            value4 = byte3 * 16777216.0 / scaling;
                                            value4 = GetParameterValue(parameterDataID, value4);
                                            double timeStampMs4 = timeStampsMs[ixTimeStamp];
                                            valuesForThis.Values.Add(value1);
                                            valuesForThis.TimesMs.Add(timeStampMs1);
                                            valuesForThis.Values.Add(value2);
                                            valuesForThis.TimesMs.Add(timeStampMs2);
                                            valuesForThis.Values.Add(value3);
                                            valuesForThis.TimesMs.Add(timeStampMs3);
                                            valuesForThis.Values.Add(value4);
                                            valuesForThis.TimesMs.Add(timeStampMs4);
                                        }
                                    }
                                    
                                }
                            }
                        }
                        // Digital channels accept only double values, each added at the record's
                        // own timestamp; other raw types are skipped.
                        for (int ix = 8; ix < 16; ix++)
                        {//for each channel

                            Scope01ChannelDefinition channeldef = handler.SetupData.ChannelDefinitions[ix];
                            //check if it is allocated and has a size
                            if ((channeldef != null) && (channeldef.RequiredDataSize != Scope01ChannelDefinition.T_DATA_SIZE.NOT_ALLOCATED) && (ix < record.ChannelData.Count))
                            {
                                //convert back to data ID
                                ParameterDataID parameterDataID = ForParameter(device, channeldef.Slot, channeldef.Menu, channeldef.Param);
                                SeriesDataValues valuesForThis;
                                if (!values.TryGetValue(parameterDataID, out valuesForThis))
                                {
                                    valuesForThis = new SeriesDataValues();
                                    valuesForThis.DataID = parameterDataID;
                                    values.Add(parameterDataID, valuesForThis);
                                }

                                //get the actual value in the channel
                                object rawValue = record.ChannelData[ix];

                                if (rawValue is double)
                                {
                                    double valueAsDouble = (double)rawValue;
                                    double parameter = GetParameterValue(parameterDataID, valueAsDouble);
                                    valuesForThis.Values.Add(parameter);
                                    valuesForThis.TimesMs.Add(timeStampsMs[ixTimeStamp]);
                                }

                            }
                        }

                    }

                    // The consumer is called once per batch, and only if at least one channel
                    // produced a series.
                    if (values.Count > 0)
                    {
                        _consumer.ConsumeDataValues(values.Values);
                    }
                }
            }
        }
    }
}
