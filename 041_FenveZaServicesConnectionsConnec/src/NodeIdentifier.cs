/*
 * Identifies a remote node by querying it over eCMP or CMP, stores what it reports, and later
 * re-checks whether the same device still answers. Identify first picks a protocol through
 * DetermineTargetCommsProtocol and writes it into the connection settings. For slot addresses this
 * may read option parameters from a parent connection; otherwise it sends an eCMP probe and falls
 * back to a CMP check-node request. IdentifyInternal then sends the full identify request, and
 * ProcessIdentificationResponse turns the reply into a CommsNodeIdentification. RequeryIdentity
 * checks a fresh reply against the stored DeviceIdentification. Option ID, firmware, CMP slot and
 * target ID found during detection are kept in fields for later steps.
 */
using FenveZa.Comms.CMPInterop;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Services.Connections.ConnectionManager.CMP;
using FenveZa.Services.Connections.TwinCATADSSupport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using ParameterNumber = FenveZa.Parameters.ParameterNumber;

namespace FenveZa.Services.Connections.ConnectionManager
{
    /// <summary>
    /// This class identifies a remote node, and allows the node to be re-identified (to check that it
    /// is the same device as before.
    /// The call to Identify also determines the correct CommsProtocol to use to communicate with the node (i.e. eCMP, or CMP) - this
    /// protocol is then written back to 'settings'
    /// </summary>
    internal class NodeIdentifier : ICommsNodeIdentification
    {
        /// <summary>
        /// Option ID for which DetermineTargetCommsProtocol does not choose eCMP from the parent's
        /// parameters alone, so detection goes on to probe the node over the network.
        /// </summary>
        private const int SIAppsModuleId = 304;

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #region Members

        /// <summary>
        /// Shared by Identify, RequeryIdentity and IsCmpTarget whenever no connection is passed in.
        /// DetermineTargetCommsProtocol and IdentifyInternal can still write TargetCommsProtocol
        /// into the settings object they are given, including this one.
        /// </summary>
        private readonly ConnectionSettings _settings; // Do not modify this!

        /// <summary>
        /// Written by CmpIdentification during detection or a CMP identify; the target ID is kept
        /// even when it matches the eCMP target ID.
        /// </summary>
        private int _cmpTargetId;
        private int _cmpSlot;

        /// <summary>
        /// Set only for slot addresses when a connection manager is supplied; stays null otherwise,
        /// and GetOptionIdAndFirmware then reports no option.
        /// </summary>
        private IConnection _parentDeviceConnection;

        /// <summary>
        /// Filled only by DetermineTargetCommsProtocol when the parent reports a non-zero option
        /// ID; nothing in this class resets them, so IdentifyInternal keeps using the values from
        /// the first successful detection.
        /// </summary>
        private int _optionId;
        private int _optionFirmware;

        /// <summary>
        /// Result of a CMP check-node attempt. CommsServerNotRegistered covers any exception raised
        /// while talking over CMP, not just a missing server.
        /// </summary>
        private enum CommsProtocolIdentification
        {
            UnknownOrTimeout,
            CommsServerNotRegistered,
            CMPTarget,
            eCMPTarget,
        }
        #endregion Members

        #region Constructors

        /// <summary>
        /// For a slot address, obtains a connection built from this address with 0 that connects
        /// when active and drops after a request timeout; it is used only to read option
        /// parameters. A non-slot address or a null manager leaves no parent connection.
        /// </summary>
        public NodeIdentifier(ConnectionSettings settings, IConnectionManager connectionManager = null)
        {
            Log.Trace("Constructed for address {0}", settings.Address);
            _settings = settings;
            if (settings.Address.IsSlotAddress && connectionManager != null)
            {
                _parentDeviceConnection = connectionManager.GetConnection(new ConnectionSettings(settings, new CommsAddress(settings.Address, 0)), InitialConnectionState.ConnectWhenActive | InitialConnectionState.DisconnectAfterRequestTimeout);
            }
        }

        #endregion Constructors

        #region Public Methods

        public IdentificationStatus IdentificationStatus { get; private set; }

        public CommsNodeIdentification DeviceIdentification { get; internal set; }

        public IdentificationStatus Identify(IConnection connection = null)
        {
            // InProgress is published before the blocking request so callers reading the property
            // mid-call can tell identification is running.
            IdentificationStatus = IdentificationStatus.InProgress;
            CommsNodeIdentification id;
            // A supplied connection's settings take priority over the constructor's settings, and
            // the protocol detected here is written into whichever one is used.
            IdentificationStatus = IdentifyInternal(connection?.Settings ?? _settings, out id);
            // Replaced even on failure, so after a timeout DeviceIdentification holds the partial
            // result, with DeviceType -1 unless an option was found.
            DeviceIdentification = id;
            return IdentificationStatus;
        }

        /// <summary>
        /// This is used by NodeMonitor to determine if the drive is 'refreshed' with a new Node Identity.
        /// </summary>
        public IdentificationStatus RequeryIdentity(out CommsNodeIdentification newId, IConnection connection = null)
        {
            // Stays default on the CMP path and on a non-slot Option address; only the Option and
            // eCMP paths fill it.
            newId = default(CommsNodeIdentification);
            var settings = connection?.Settings ?? _settings;

            // A CMP node is Success only if it still answers as a CMP target and its translated
            // target ID equals the stored OptionId; a timeout or an eCMP answer counts as Changed,
            // not as a failure.
            if (settings.TargetCommsProtocol == TargetCommsProtocol.CMP)
            {
                int slot, cmpTargetId;
                var identificationStatus = CmpIdentification(settings, out slot, out cmpTargetId);
                IdentificationStatus = identificationStatus == CommsProtocolIdentification.CMPTarget && DeviceIdentification.OptionId == cmpTargetId.TranslateTargetId()
                                           ? IdentificationStatus.Success
                                           : IdentificationStatus.Changed;
                return IdentificationStatus;
            }

            if (settings.TargetCommsProtocol == TargetCommsProtocol.Option)
            {
                // Non-slot option addresses have no parent parameters to read, so Unchanged is
                // returned without touching the IdentificationStatus property.
                if (!settings.Address.IsSlotAddress)
                    return IdentificationStatus.Unchanged;

                newId.DeviceType = DeviceType.Option;
                int firmware;
                // If the parent connection is down, this returns 0, which differs from a stored
                // non-zero OptionId and so reports Changed.
                newId.OptionId = GetOptionIdAndFirmware(settings, out firmware);
                newId.Version = $"FW=#{firmware}";
                // Same option ID means same module. A firmware change alone, for example "FW=#5"
                // to "FW=#6", only updates the stored Version and still reports Success.
                if (newId.OptionId == DeviceIdentification.OptionId)
                {
                    IdentificationStatus = IdentificationStatus.Success;
                    if (newId.Version != DeviceIdentification.Version)
                    {
                        // DeviceIdentification is copied, edited and assigned back because its
                        // Version is changed through a local copy rather than directly on the
                        // property.
                        var id = DeviceIdentification;
                        id.Version = newId.Version;
                        DeviceIdentification = id;
                    }
                }
                else
                {
                    Log.Warn("Refresh - Option device has changed ID. Was: {0}, now: {1}.", DeviceIdentification.OptionId, newId.OptionId);
                    IdentificationStatus = IdentificationStatus.Changed;
                }
                return IdentificationStatus;
            }


            // Without a stored serial number there is nothing to compare. A serial that failed to
            // parse was stored as 0, so such a device is never refreshed over eCMP.
            if (DeviceIdentification.SerialNumber <= 0)
            {
                Log.Warn("Refresh request ignored as we have no valid serial number to compare against.");
                IdentificationStatus = IdentificationStatus.Unchanged;
                return IdentificationStatus;
            }

            Log.Info("Identify refresh [{0}]", settings.Address);

            // The refresh asks only for serial, version and database status; the remaining
            // identity fields are carried over from the stored identity below.
            var request = new ECMPCompoundRequest();
            request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.Serial_Num));
            request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.Version));
            request.Requests.Add(new ECMPObjectInfoRequest(T_INFO_TYPE.DataBaseStatus, 0, 0));

            var response = SyncCommsTasks.Instance.GetRequestResponse(settings.CreateProtocolObject(), settings.Address, request);
            T_RESPONSE_STATUS theStatus = response.Item1;
            if (theStatus == T_RESPONSE_STATUS.OK)
            {
                ECMPCompoundResponse theCompoundResponse = response.Item2 as ECMPCompoundResponse;
                // Exactly three sub-responses are required, one per request; any other count is
                // Abnormal even when the overall status was OK.
                if (theCompoundResponse != null && theCompoundResponse.Responses.Count == 3)
                {
                    // A bad sub-status returns Timeout or Abnormal here and leaves
                    // DeviceIdentification unchanged.
                    IdentificationStatus = ProcessIdentificationResponse(theCompoundResponse, theStatus, ref newId);
                    if (IdentificationStatus == IdentificationStatus.Success)
                    {
                        if (newId.SerialNumber != DeviceIdentification.SerialNumber)
                        {
                            Log.Warn("Refresh - device has changed. OldSerial={0}, NewSerial={1}", DeviceIdentification.SerialNumber,
                                      newId.SerialNumber);
                            // A full identify fills newId with the new device's identity, while
                            // DeviceIdentification keeps the old one; the Changed status is set
                            // afterwards so that IdentifyInternal's own result does not replace
                            // it.
                            IdentifyInternal(settings, out newId);
                            IdentificationStatus = IdentificationStatus.Changed;
                        }
                        else
                        {
                            Log.Info("Refresh - same device. Version={0}.", newId.Version);
                            // These fields were not requested in the refresh, so they come from
                            // the stored identity. CommsProtocol is also restored over the eCMP
                            // value that ProcessIdentificationResponse wrote.
                            newId.Manufacturer = DeviceIdentification.Manufacturer;
                            newId.CommsProtocol = DeviceIdentification.CommsProtocol;
                            newId.Date = DeviceIdentification.Date;
                            newId.Model = DeviceIdentification.Model;
                            newId.Name = DeviceIdentification.Name;
                            DeviceIdentification = newId;
                        }
                    }
                }
                else
                {
                    IdentificationStatus = IdentificationStatus.Abnormal;
                }
            }
            else if (theStatus == T_RESPONSE_STATUS.RequestTimedOut)
            {
                Log.Warn("Identity refresh request timed out");
                IdentificationStatus = IdentificationStatus.Timeout;
            }
            else
            {
                IdentificationStatus = IdentificationStatus.Abnormal;
            }

            return IdentificationStatus;
        }

        #endregion Public Methods

        #region Private Methods

        private IdentificationStatus IdentifyInternal(ConnectionSettings settings, out CommsNodeIdentification nodeId)
        {
            // Only the CMP branch uses this; the other branches return their own status directly.
            IdentificationStatus overallResult = IdentificationStatus.Success; // Start by assuming we're OK

            // DeviceType -1 marks "not identified" until a reply or an option lookup fills it in.
            nodeId = new CommsNodeIdentification
                     {
                         DeviceType = (DeviceType)(-1),
                         IdentificationState = IdentificationStatus.Timeout
                     };

            // Detection runs only once per settings object; after it writes a protocol, later
            // calls skip straight to the matching branch below.
            if (settings.TargetCommsProtocol == TargetCommsProtocol.Unknown)
            {
                // Work out what comms to use
                DetermineTargetCommsProtocol(settings);
            }

            // Option details from the parent's parameters are filled in first, so they remain if
            // the node itself never answers; a later eCMP reply overwrites them.
            if (_optionId > 0) // We have found an option module
            {
                nodeId.DeviceType = DeviceType.Option;
                nodeId.OptionId = _optionId;
                nodeId.Version = $"FW=#{_optionFirmware}";
            }

            if (settings.TargetCommsProtocol == TargetCommsProtocol.eCMP)
            {
                var request = new ECMPCompoundRequest();
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.ProductName));
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.Model));
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.UserAppDate));
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.DriveType));
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.Version));
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.Serial_Num));
                request.Requests.Add(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.OptionName));
                request.Requests.Add(new ECMPObjectInfoRequest(T_INFO_TYPE.DataBaseStatus, 0, 0));

                Log.Info("Identify request on eCMP [{0}]", settings.Address);

                var response = SyncCommsTasks.Instance.GetRequestResponse(settings.CreateProtocolObject(), settings.Address, request);
                T_RESPONSE_STATUS theStatus = response.Item1;
                // Any status other than a timeout, including a non-OK error, is passed to
                // ProcessIdentificationResponse, which returns Abnormal when the payload is not a
                // compound response.
                if (theStatus != T_RESPONSE_STATUS.RequestTimedOut)
                {
                    // We have to look for the return from the remote node
                    IdentificationStatus = ProcessIdentificationResponse(response.Item2, theStatus, ref nodeId);
                    // The IdentificationStatus property is also set here, before Identify assigns
                    // the same value again.
                    return IdentificationStatus;
                }

                // The node did not answer but the parent reports an option in the slot, so
                // identification succeeds from the parameters alone.
                if (_optionId > 0)
                {
                    // For these two option IDs the database version cannot be read from the node,
                    // so it is looked up from the option firmware instead.
                    if (nodeId.OptionId == 502 || nodeId.OptionId == 503)
                    {
                        nodeId.DatabaseVersion = new CommsNodeIdentification.DatabaseVersionInfo
                                                 {
                                                     CoreVersion = GetSafetyDBVersion(_optionFirmware)
                                                 };
                        Log.Trace("Safety database version {0} used based on safety firmware version {1}", GetSafetyDBVersion(_optionFirmware), _optionFirmware);
                    }

                    // Switching to Option makes later RequeryIdentity calls re-check only the
                    // parent's slot parameters instead of contacting the node.
                    settings.TargetCommsProtocol = TargetCommsProtocol.Option;
                    Log.Info("Identify sees an option module (ID={0}, FW={1}) but no comms to it. Set TargetCommsProtocol to {2}", _optionId, _optionFirmware, settings.TargetCommsProtocol);
                    return IdentificationStatus.Success;
                }

                // With no reply and no option in the slot, nodeId keeps DeviceType -1 and
                // IdentificationState Timeout.
                return IdentificationStatus.Timeout;

            }
            else if (settings.TargetCommsProtocol == TargetCommsProtocol.CMP)
            {
                // Stores the slot and target ID in the fields, replacing any values written during
                // detection.
                var result = CmpIdentification(settings, out _cmpSlot, out _cmpTargetId);
                if (result == CommsProtocolIdentification.UnknownOrTimeout)
                {
                    overallResult = IdentificationStatus.Timeout;
                }
                else if (result != CommsProtocolIdentification.CMPTarget)
                {
                    overallResult = IdentificationStatus.TargetCommsProtocolNotSupported;
                }

                // Logged and filled the same way whatever the check result was; only overallResult
                // differs.
                Log.Info("Identify request indicated CMP target. TargetId={1}, [{0}]", settings.Address, _cmpTargetId);
                nodeId.ProductType = 1;
                // Only a non-zero slot is described as an option with a translated target ID; slot
                // 0 leaves DeviceType at -1 with only ProductType set.
                if (_cmpSlot > 0)
                {
                    nodeId.DeviceType = DeviceType.Option;
                    nodeId.OptionId = _cmpTargetId.TranslateTargetId();
                    nodeId.CommsProtocol = TargetCommsProtocol.CMP;
                    nodeId.Version = "";
                    nodeId.Name = "";
                    nodeId.Manufacturer = "CT";
                    nodeId.SerialNumber = 0;
                }

                return overallResult;
            }

            Log.Warn("Identify request failed. TargetCommsProtocol={0}", settings.TargetCommsProtocol);
            // Unknown here means protocol detection got no usable answer, which is reported as
            // Timeout. Any other unhandled protocol is reported as Abnormal.
            return settings.TargetCommsProtocol == TargetCommsProtocol.Unknown ? IdentificationStatus.Timeout : IdentificationStatus.Abnormal;
        }

        private IdentificationStatus ProcessIdentificationResponse(
                                     object theResponseData,
                                     T_RESPONSE_STATUS status,
                                     ref CommsNodeIdentification nodeId)
        {
            IdentificationStatus overallResult;

            // Any other payload, including null, is judged only by the overall status.
            if (theResponseData is ECMPCompoundResponse)
            {
                overallResult = IdentificationStatus.Success;

                ECMPCompoundResponse theResponse = theResponseData as ECMPCompoundResponse;
                // Each sub-response is applied in order. Processing stops at the first non-OK
                // status, but fields already copied from earlier sub-responses stay in nodeId.
                for (var i = 0; i < theResponse.Responses.Count; ++i)
                {
                    if (theResponse.ResponseStatuses[i] != T_RESPONSE_STATUS.OK)
                    {
                        overallResult = theResponse.ResponseStatuses[i] == T_RESPONSE_STATUS.RequestTimedOut
                                            ? IdentificationStatus.Timeout
                                            : IdentificationStatus.Abnormal;
                        Log.Warn("Response bad status: {0}", theResponse.ResponseStatuses[i]);
                        break;
                    }

                    var theSubResponse = theResponse.Responses[i];
                    if (theSubResponse is ECMPIdentifyResponse)
                    {
                        ECMPIdentifyResponse idifpacket = theSubResponse as ECMPIdentifyResponse;
                        // Every identify sub-response rewrites these common fields, so the last
                        // identify reply decides the device category and IDs.
                        nodeId.DeviceType = idifpacket.Category == T_IDENTIFY_CATEGORY.INFORMATION_CAT_OPTION ? DeviceType.Option : DeviceType.Drive;
                        nodeId.OptionId = idifpacket.OptionID;
                        nodeId.ProductType = idifpacket.ProductType;
                        nodeId.DriveDerivative = idifpacket.DriveDerivative;
                        nodeId.CommsProtocol = TargetCommsProtocol.eCMP;

                        for (var a = 0; a < idifpacket.Attributes.Count; a++)
                        {
                            // Attributes and AttributesData are read by the same index, so each
                            // value is taken from the same position as its attribute. Unlisted
                            // attributes, such as ProductName, are ignored.
                            switch (idifpacket.Attributes[a])
                            {
                                case T_IDENTIFY_ATTRIBUTE.Version:
                                    nodeId.Version = idifpacket.AttributesData[a];
                                    break;
                                case T_IDENTIFY_ATTRIBUTE.OptionName:
                                    nodeId.Name = idifpacket.AttributesData[a];
                                    break;
                                case T_IDENTIFY_ATTRIBUTE.DriveType:
                                    nodeId.Manufacturer = idifpacket.AttributesData[a];
                                    break;
                                case T_IDENTIFY_ATTRIBUTE.Model:
                                    nodeId.Model = idifpacket.AttributesData[a];
                                    break;
                                case T_IDENTIFY_ATTRIBUTE.Serial_Num:
                                    ulong val;
                                    // A serial that is missing or not a plain unsigned number
                                    // becomes 0, which RequeryIdentity treats as having no serial
                                    // to compare.
                                    if (
                                        !ulong.TryParse(
                                                        idifpacket.AttributesData[a],
                                                        out val))
                                    {
                                        nodeId.SerialNumber = 0;
                                    }
                                    else
                                    {
                                        nodeId.SerialNumber = val;
                                    }
                                    break;
                                case T_IDENTIFY_ATTRIBUTE.UserAppDate:
                                    nodeId.Date = idifpacket.AttributesData[a];
                                    break;
                            }
                        }
                    }
                    else if (theSubResponse is ECMPObjectInfoResponse)
                    {
                        // Get the database status (the device might have an older firmware that doesn't send this)
                        ECMPObjectInfoResponse objInfoResponse = (ECMPObjectInfoResponse)theSubResponse;
                        // The database version is taken only from a DataBaseStatus reply whose
                        // access status is OK; otherwise any previously set value is left in
                        // place.
                        if (objInfoResponse.InfoType == T_INFO_TYPE.DataBaseStatus && objInfoResponse.OverallStatus == T_PARAMETER_ACCESS_STATUS.OK)
                        {
                            nodeId.DatabaseVersion = new CommsNodeIdentification.DatabaseVersionInfo
                                                     {
                                                         CoreVersion = objInfoResponse.DatabaseVersion.CoreVersion,
                                                         CoreCRC = objInfoResponse.DatabaseVersion.CoreCRC,
                                                         CustomisationVersion = objInfoResponse.DatabaseVersion.CustomisationVersion,
                                                         CustomisationCRC = objInfoResponse.DatabaseVersion.CustomisationCRC
                                                     };
                        }
                    }
                }
            }
            else
            {
                overallResult = status == T_RESPONSE_STATUS.RequestTimedOut
                                    ? IdentificationStatus.Timeout
                                    : IdentificationStatus.Abnormal;
            }

            return overallResult;
        }

        private int GetOptionIdAndFirmware(ConnectionSettings settings, out int firmware)
        {
            var optionId = 0;
            firmware = 0;
            // The parent connection's State must be true before reading; otherwise the slot is
            // treated as holding no option.
            if (_parentDeviceConnection == null || !_parentDeviceConnection.State)
            {   // This device / option node slave can't be a known option device
                return 0;
            }

            var param = 0;
            // Slots 1 to 4 map to parameters 15, 16, 17 and 24; any other slot reports no option.
            switch (settings.Address.Slot)
            {   // Try reading parameters 15 and 16 which are the option modules in slots 1 and 2,
                // plus 17 for the encoder card (could be encDrv card or invalid card if the option isn't present).
                case 1:
                    param = 15;
                    break;
                case 2:
                    param = 16;
                    break;
                case 3:
                    param = 17;
                    break;
                case 4:
                    param = 24;
                    break;
                default: return 0;
            }
            // Find option id of the module in this slot
            var results = _parentDeviceConnection.GetValues(new[] { new ParameterNumber(param, 1), new ParameterNumber(param, 2) });
            // An option is reported only if both reads succeed and the ID is positive; otherwise
            // the result stays 0 and firmware stays 0.
            if (results.OverallStatus == FenveZa.Parameters.Values.ValueStatus.Success && results[0].Value > 0)
            {
                optionId = results[0].AsInt;
                firmware = results[1].AsInt;
            }

            return optionId;
        }

        /// <summary>
        /// <para>Determine the correct TargetCommsProtocol to use: CMP or eCMP.</para>
        /// <para>Writes the result into the given connection settings. The CommsProtocol is used in processing the initial Identify response</para>
        /// </summary>
        internal TargetCommsProtocol DetermineTargetCommsProtocol(ConnectionSettings settings)
        {
            // Anything already set, including Option from an earlier timeout, is returned
            // unchanged without contacting the node.
            if (settings.TargetCommsProtocol != TargetCommsProtocol.Unknown)
            {
                // We've already been instructed to use a different protocol or we've already determined the protocol
                return settings.TargetCommsProtocol;
            }

            if (settings.Address.IsSlotAddress)
            {
                var optionId = GetOptionIdAndFirmware(settings, out int fw);
                if (optionId > 0) // We have found an option module
                {
                    _optionId = optionId;
                    _optionFirmware = fw;
                    // A known option other than the applications module is assumed to speak eCMP
                    // without a network probe. The applications module falls through to the probes
                    // below, with its ID still recorded.
                    if (optionId != SIAppsModuleId) // We can't talk to option applications modules directly
                    {
                        settings.TargetCommsProtocol = TargetCommsProtocol.eCMP;
                        return TargetCommsProtocol.eCMP;
                    }
                }
            }

            var protocol = TargetCommsProtocol.Unknown;

            // A single-attribute eCMP identify is a quick test: only an OK status counts as eCMP,
            // and every other status, including errors, moves on to the CMP check.
            var request = new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.ProductName);
            var response = SyncCommsTasks.Instance.GetRequestResponse(settings.CreateProtocolObject(), settings.Address, request);
            T_RESPONSE_STATUS theStatus = response.Item1;
            if (theStatus == T_RESPONSE_STATUS.OK)
            {
                protocol = TargetCommsProtocol.eCMP;
            }

            if (protocol == TargetCommsProtocol.Unknown)
            {
                // Use the CMP protocol
                var result = CmpIdentification(settings, out _cmpSlot, out _cmpTargetId);
                if(result == CommsProtocolIdentification.CMPTarget)
                {
                    protocol = TargetCommsProtocol.CMP;
                }
                else if(result == CommsProtocolIdentification.eCMPTarget)
                {
                    protocol = TargetCommsProtocol.eCMP;
                }
            }

            // The result is always written back, and Unknown is written when nothing answered.
            // A later Identify call will then probe again.
            settings.TargetCommsProtocol = protocol;
            return protocol;
        }

        /// <summary>
        /// The node is a CMP target if its target communications address isn't the eCMP one
        /// </summary>
        internal bool IsCmpTarget(ConnectionSettings settings = null)
        {
            int slot, targetId;
            // Performs a live CMP check-node exchange on every call and discards the slot and
            // target ID instead of storing them.
            return CmpIdentification(settings ?? _settings, out slot, out targetId) == CommsProtocolIdentification.CMPTarget;
        }

        private CommsProtocolIdentification CmpIdentification(ConnectionSettings settings, out int slot, out int targetId)
        {
            var retVal = CommsProtocolIdentification.UnknownOrTimeout;
            slot = 0;
            targetId = 0;

            try
            {
                // A new CMP comms object is opened and disposed for each check, so nothing is kept
                // between checks.
                using (var cmpComms = new CMPComms())
                {
                    cmpComms.CommsSettings = settings.ConvertConnectionSettings();
                    // If Go returns false, no request is sent and the result stays
                    // UnknownOrTimeout.
                    if (cmpComms.Go())
                    {
                        var request = new CheckNodeRequest(settings.Address.Address);
                        // Waits synchronously with a limit of 5000. A reply of another type, or
                        // none at all, leaves the result UnknownOrTimeout.
                        var response = cmpComms.RequestSync(request, 5000);
                        var checkNodeResponse = response as CheckNodeResponse;
                        if (checkNodeResponse != null)
                        {
                            targetId = checkNodeResponse.TargetId;
                            // The target ID alone decides eCMP versus CMP; the slot is recorded
                            // either way.
                            retVal = (checkNodeResponse.TargetId == CMPHelpers.EcmpTargetId) 
                                        ? CommsProtocolIdentification.eCMPTarget
                                        : CommsProtocolIdentification.CMPTarget;
                            slot = checkNodeResponse.Slot;
                        }
                    }
                }
            }
            catch
            {
                // Every exception, from setup or from the request, is reported as
                // CommsServerNotRegistered, and slot and targetId keep whatever was set before the
                // throw.
                retVal = CommsProtocolIdentification.CommsServerNotRegistered;
            }

            return retVal;
        }

        /// <summary>
        /// Get database version based on Safety Firmware version
        /// </summary>
        /// <param name="safetyFirmwareVersion">Firmware version</param>
        /// <returns>Database version</returns>
        private ushort GetSafetyDBVersion(int safetyFirmwareVersion)
        {            
            const ushort safety5000DB = 261;
            const ushort safety10000DB = 262;
            // The table is rebuilt on each call. Only exact firmware values match, for example
            // 1010034 gives 261.
            Dictionary<int, ushort> safetyFWMaps = new Dictionary<int, ushort> { { 1000032, 260 }, { 1010034, safety5000DB }, { 1020006, safety10000DB }, { 1030006, 263 } };

            ushort dbVersion;
            if (safetyFWMaps.TryGetValue(safetyFirmwareVersion, out dbVersion))
            {
                return dbVersion;
            }

            // Unlisted firmware falls back to the value of the largest key, so any other version,
            // for example 1040000, gives 263.
            return safetyFWMaps.OrderBy(x => x.Key).Last().Value;
        }
        #endregion Private Methods
    }
}
