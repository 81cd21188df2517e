using FenveZa.CommsServer.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;

namespace FenveZa.CommsServer
{
    #region Cyclic Link
    /// <summary>
    /// Provide a cyclic link set request
    /// </summary>
    public class ECMPCyclicLinkSetRequest : ECMPCyclicLinkAttributeRequestBase
    {
        /// <summary>
        /// Create instance of cyclic link request
        /// </summary>
        /// <param name="cyclicLinkNumber"></param>
        /// <param name="linkDirection"></param>
        public ECMPCyclicLinkSetRequest(int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection) : base(cyclicLinkNumber, linkDirection)
        { }

        /// <inheritdoc />
        public override T_CYCLIC_LINK_MODE Mode
        {
            get { return T_CYCLIC_LINK_MODE.SET; }
        }

        /// <inheritdoc />
        public override Collection<T_CYCLIC_LINK_ATTRIBUTE> Attributes
        {
            get
            {
                // The list is derived from which properties are set: a non-null property, or a
                // nullable property with a value, contributes its attribute. This order is the
                // order in which ToBytes emits the entries.
                var result = new Collection<T_CYCLIC_LINK_ATTRIBUTE>();
                if (MotionEngineCycleOffset.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET);
                if (SamplePeriod.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD);
                if (MotionEngineCycleDelay.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY);
                if (RxTimeoutHandler != null)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER);
                if (RxLateDataHandler != null)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER);
                if (TransportAddress != null)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS);
                if (MappingItems != null)
                {
                    // MAPPING_ITEM is added once per item so that ToBytes writes one entry per
                    // mapping item. An empty MappingItems adds nothing.
                    foreach (ECMPCyclicLinkMappingItem _ in MappingItems)
                        result.Add(T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM);
                }
                if (Saveable.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE);
                if (DataChange.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.DATA_CHANGE);
                if (LinkStatus.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS);
                if (StatusCounters != null)
                {
                    // Each dictionary key is sent as its own attribute. The counters follow the
                    // dictionary's enumeration order, not the numeric order of the counters.
                    foreach (var item in StatusCounters.Keys)
                        result.Add(item);
                }
                if (GlobalLinkStatus.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.GLOBAL_LINK_STATUS);
                if (ResetLinkStatusCounters.HasValue)
                    result.Add(T_CYCLIC_LINK_ATTRIBUTE.RESET_LINK_STATUS_COUNTERS);
                return result;
            }
            // The attribute set is computed from the properties, so assigning it directly is
            // refused with an exception.
            protected set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The cyclic link transmit offset.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET"/>.
        /// </summary>
        public uint? MotionEngineCycleOffset { get; set; }
        /// <summary>
        /// The cyclic link sample period.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD"/>
        /// </summary>
        public Time64? SamplePeriod { get; set; }
        /// <summary>
        /// The cyclic link sample late indication delay.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY"/>
        /// </summary>
        public Time64? MotionEngineCycleDelay { get; set; }
        /// <summary>
        /// The cyclic link sample timeout.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER"/>
        /// </summary>
        public ECMPCyclicLinkRxTimeout RxTimeoutHandler { get; set; }
        /// <summary>
        /// The cyclic Link sample late data period.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER"/>
        /// </summary>
        public ECMPCyclicLinkRxLateData RxLateDataHandler { get; set; }
        /// <summary>
        /// The cyclic Link transport address.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS"/>
        /// </summary>
        public IPAddress TransportAddress { get; set; }
        /// <summary>
        /// The cyclic link mapping items, used for telegram modifications
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM"/>
        /// </summary>
        public IEnumerable<ECMPCyclicLinkMappingItem> MappingItems { get; set; }
        /// <summary>
        /// The cyclic Link is to be saved.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE"/>
        /// </summary>
        [Obsolete("This attribute is obsolete and should not be used.")]
        public bool? Saveable { get; set; }
        /// <summary>
        /// The cyclic Link is Data Change Link.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.DATA_CHANGE"/>
        /// </summary>
        public bool? DataChange { get; set; }
        /// <summary>
        /// The cyclic Link Status.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS"/>
        /// </summary>
        public uint? LinkStatus { get; set; }
        /// <summary>
        /// The cyclic Link detailed link status counters.
        /// Valid only if <see cref="Attributes"/> includes one or more of the following:
        /// <see cref="T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_1"/>, ..., <see cref="T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_31"/>
        /// </summary>
        public Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint> StatusCounters { get; set; }
        /// <summary>
        /// The Global Hardware Link Status.
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.GLOBAL_LINK_STATUS"/>
        /// </summary>
        public uint? GlobalLinkStatus { get; set; }
        /// <summary>
        /// Reset Link Status counters
        /// Valid only if <see cref="Attributes"/> includes <see cref="T_CYCLIC_LINK_ATTRIBUTE.RESET_LINK_STATUS_COUNTERS"/>
        /// </summary>
        public byte? ResetLinkStatusCounters { get; set; }

        /// <inheritdoc />
        internal override byte[] ToBytes()
        {
            var ret = new List<byte>();
            ret.AddRange(base.ToBytes());

            // The count byte is the number of attribute entries, not the number of distinct
            // attribute kinds. Each mapping item and each status counter adds its own entry, so
            // three mapping items plus a sample period give a count of 4. A value above 255 is
            // truncated by the byte cast.
            ret.Add((byte)Attributes.Count);

            // One enumerator is shared across every MAPPING_ITEM entry. Each occurrence therefore
            // writes the next mapping item in sequence rather than the first item again. It must
            // be created before the loop and advanced only in the MAPPING_ITEM case.
            IEnumerator<ECMPCyclicLinkMappingItem> en = null;
            if (null != MappingItems)
                en = MappingItems.GetEnumerator();

            // Attributes is rebuilt on every access, so the count written above and this loop see
            // the same list only while the properties stay unchanged during serialisation. The
            // order of entries on the wire is the order the getter adds them.
            foreach (var att in Attributes)
            {
                ret.Add((byte)att);
                switch (att)
                {
                    case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET:
                        // The getter only lists this attribute when the value is present, so this
                        // guard only keeps the property and the attribute list consistent. The
                        // same holds for the other null checks below.
                        if (!MotionEngineCycleOffset.HasValue)
                            throw new NullReferenceException("MotionEngineCycleOffset");
                        // The offset is cast to int and byte-swapped before conversion. On a
                        // little-endian host this gives four bytes in big-endian order: 0x00000102
                        // is written as 00 00 01 02. Values above int.MaxValue keep their bit
                        // pattern through the cast.
                        foreach (var b in BitConverter.GetBytes(ByteManipulators.SwapByteOrder((int)MotionEngineCycleOffset.Value)))
                            ret.Add(b);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD:
                        if (!SamplePeriod.HasValue)
                            throw new NullReferenceException("SamplePeriod");
                        foreach (var b in SamplePeriod.Value.ToBytes())
                            ret.Add(b);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY:
                        if (!MotionEngineCycleDelay.HasValue)
                            throw new NullReferenceException("MotionEngineCycleDelay");
                        foreach (var b in MotionEngineCycleDelay.Value.ToBytes())
                            ret.Add(b);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.DATA_CHANGE:
                        if (!DataChange.HasValue)
                            throw new NullReferenceException("DataChange");
                        // Booleans are encoded as a single byte, 0x01 for true and 0x00 for false.
                        ret.Add(DataChange.Value ? (byte)0x01 : (byte)0x00);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER:
                        if (null == RxTimeoutHandler)
                            throw new NullReferenceException("RxTimeoutHandler");
                        foreach (var b in RxTimeoutHandler.ToBytes())
                            ret.Add(b);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER:
                        if (null == RxLateDataHandler)
                            throw new NullReferenceException("RxLateDataHandler");
                        foreach (var b in RxLateDataHandler.ToBytes())
                            ret.Add(b);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS:
                        if (null == TransportAddress)
                            throw new NullReferenceException("TransportAddress");
                        // A zero byte is written before the raw address bytes. An IPv4 address
                        // then takes 1 + 4 = 5 bytes, and an IPv6 address takes 1 + 16 = 17 bytes.
                        ret.Add(0x00);
                        foreach (var b in TransportAddress.GetAddressBytes())
                            ret.Add(b);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM:
                        // MoveNext is called once per MAPPING_ITEM entry. Because the getter adds
                        // one entry per item, the enumerator ends in step with the last entry.
                        if ((null == MappingItems) || (!en.MoveNext()))
                            throw new NullReferenceException("MappingItems null or empty");
                        ret.AddRange(en.Current.ToBytes());
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE:
                        if (!Saveable.HasValue)
                            throw new NullReferenceException("Saveable");
                        ret.Add(Saveable.Value ? (byte)0x01 : (byte)0x00);
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS:
                        if (!LinkStatus.HasValue)
                            throw new NullReferenceException("LinkStatus");
                        ret.AddRange(ByteConverter.GetBytes(LinkStatus.Value));
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_1:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_2:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_3:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_4:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_5:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_6:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_7:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_8:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_9:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_10:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_11:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_12:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_13:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_14:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_15:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_16:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_17:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_18:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_19:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_20:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_21:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_22:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_23:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_24:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_25:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_26:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_27:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_28:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_29:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_30:
                    case T_CYCLIC_LINK_ATTRIBUTE.STATUS_COUNTER_31:
                        if (null == StatusCounters)
                            throw new ArgumentOutOfRangeException($"StatusCounters cannot be null : {att.ToString()}");

                        // The key is always present, because the getter builds these attributes
                        // from this same dictionary's keys.
                        ret.AddRange(ByteConverter.GetBytes(StatusCounters[att]));
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.GLOBAL_LINK_STATUS:
                        // This attribute is listed only when GlobalLinkStatus has a value, so
                        // reading Value here does not throw.
                        ret.AddRange(ByteConverter.GetBytes(GlobalLinkStatus.Value));
                        break;
                    case T_CYCLIC_LINK_ATTRIBUTE.RESET_LINK_STATUS_COUNTERS:
                        // The reset value is sent as a single raw byte.
                        ret.Add(ResetLinkStatusCounters.Value);
                        break;
                    default:
                        // Any attribute the getter can produce is handled above. This branch
                        // throws only if the getter gains an attribute without a matching case
                        // here.
                        throw new ArgumentOutOfRangeException($"Unexpected attribute: {att.ToString()}");
                }
            }
            return ret.ToArray();
        }
    }
    #endregion

    #region DiagnosticMessage

    /// <summary>
    /// A diagnostic message request
    /// </summary>
    class ECMPDiagnosticMessageRequest : ECMPMessageRequestBase
    {
        /// <summary>
        /// The user packet data
        /// </summary>
        public ECMPDiagnosticRequest Request { get; set; }

        /// <inheritdoc />
        internal override byte[] ToBytes()
        {
            // Request must be set before serialising, because the message body is exactly the
            // diagnostic request's bytes.
            return Request.ToBytes();
        }

        /// <inheritdoc />
        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_DIAGNOSTIC_MESSAGE_ID;
        }
    }

    /// <summary>
    /// A diagnostic message response
    /// </summary>
    class ECMPDiagnosticMessageResponse : ECMPMessageResponseBase
    {
        /// <summary>
        /// Contains the user packet response
        /// </summary>
        public ECMPDiagnosticResponse Response { get; set; }

        /// <summary>
        /// Create an instance of the ECMPDiagnosticMessageResponse class from the contents received from the target
        /// </summary>
        /// <param name="frame">The contents of the user packet received from the target</param>
        /// <param name="from">The start of the user packet within the frame to start decoding from</param>
        /// <returns>New ECMPDiagnosticMessageResponse instance</returns>
        public static ECMPDiagnosticMessageResponse CreateFrom(byte[] frame, int from)
        {
            // The offset is advanced by reference inside the decoder, but only this method's copy
            // of it changes. The caller's offset stays where it was.
            var ret = new ECMPDiagnosticMessageResponse() { Response = ECMPDiagnosticResponse.CreateFrom(frame, ref from) };
            return ret;
        }
    }

    /// <summary>
    /// Request for diagnostic information
    /// </summary>
    public class ECMPDiagnosticRequest : ECMPUserRequest
    {
        /// <summary>
        /// The diagnostic mode (Default: <see cref="T_DIAGNOSTIC_MODE.REQUEST"/>)
        /// </summary>
        public T_DIAGNOSTIC_MODE Mode { get; private set; }
        /// <summary>
        /// The set of requested diagnostic information and/or counters
        /// </summary>
        public Collection<T_DIAGNOSTIC_ATTRIBUTE> Attributes { get; private set; }

        /// <summary>
        /// Create diagnostic information request. At least one diagnostic attribute, or counter, value needs to be included.
        /// </summary>
        /// <param name="mode">The diagnostic mode</param>
        /// <param name="attributes">The set of requested diagnostic information and/or counters</param>
        public ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE mode, IEnumerable<T_DIAGNOSTIC_ATTRIBUTE> attributes)
        {
            Mode = mode;
            Attributes = new Collection<T_DIAGNOSTIC_ATTRIBUTE>();
            // The attributes are copied into a new collection, so later changes to the caller's
            // sequence do not alter the request. A null sequence throws here.
            foreach (var att in attributes)
            {
                Attributes.Add(att);
            }
        }

        /// <inheritdoc />
        internal byte[] ToBytes()
        {
            // The layout is the mode byte, then the attribute count byte, then one byte per
            // attribute. Two attributes give 4 bytes in total. A count above 255 is truncated by
            // the byte cast.
            var ret = new List<byte> { (byte)Mode, (byte)Attributes.Count };
            foreach (var att in Attributes)
                ret.Add((byte)att);

            return ret.ToArray();
        }
    }

    

    /// <summary>
    /// Diagnostic information and/or counters
    /// </summary>
    public class ECMPDiagnosticResponse : ECMPUserResponse
    {
        /// <summary>
        /// Contains the originating diagnostic request
        /// </summary>
        public ECMPDiagnosticRequest Request { get; set; }


        /// <summary>
        /// Device status. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.DEVICE_STATUS"/>
        /// </summary>
        public T_DEVICE_STATUS? DeviceStatus { get; private set; }
        /// <summary>
        /// Convenience flag to check if device is faulted.
        /// </summary>
        public bool? DeviceStatusFaulted
        {
            // Returns null when no device status was received. Otherwise it is true only if the
            // FAULT flag bits are all set. The flags below follow the same rule.
            get { return DeviceStatus.HasValue ? (DeviceStatus.Value & T_DEVICE_STATUS.FAULT) == T_DEVICE_STATUS.FAULT : default(bool?); }
        }
        /// <summary>
        /// Convenience flag to check if device is alarms
        /// </summary>
        public bool? DeviceStatusAlarmed
        {
            get { return DeviceStatus.HasValue ? (DeviceStatus.Value & T_DEVICE_STATUS.ALARM) == T_DEVICE_STATUS.ALARM : default(bool?); }
        }
        /// <summary>
        /// Convenience flag to check if device is running
        /// </summary>
        public bool? DeviceStatusRunning
        {
            get { return DeviceStatus.HasValue ? (DeviceStatus.Value & T_DEVICE_STATUS.RUN) == T_DEVICE_STATUS.RUN : default(bool?); }
        }
        /// <summary>
        /// Convenience flag to check if device configuration is valid
        /// </summary>
        public bool? DeviceStatusConfigurationValid
        {
            get { return DeviceStatus.HasValue ? (DeviceStatus.Value & T_DEVICE_STATUS.CONFIG_VALID) == T_DEVICE_STATUS.CONFIG_VALID : default(bool?); }
        }
        /// <summary>
        /// Convenience flag to check if the device network is active
        /// </summary>
        public bool? DeviceStatusNetworkActive
        {
            get { return DeviceStatus.HasValue ? (DeviceStatus.Value & T_DEVICE_STATUS.NETWORK_ACTIVE) == T_DEVICE_STATUS.NETWORK_ACTIVE : default(bool?); }
        }

        /// <summary>
        /// Cyclic Message Rate. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.CYCLIC_RATE"/>
        /// </summary>
        public ushort? CyclicRate { get; private set; }
        /// <summary>
        /// Cyclic Message Rate sumary. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.CYCLIC_SUMMARY"/>
        /// </summary>
        public MessageSummary CyclicSummary { get; private set; }
        /// <summary>
        /// Non-Cyclic Message Rate. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.NON_CYCLIC_RATE"/>
        /// </summary>
        public ushort? NonCyclicRate { get; private set; }
        /// <summary>
        /// Non-Cyclic Message Rate sumary. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.NON_CYCLIC_SUMMARY"/>
        /// </summary>
        public MessageSummary NonCyclicSummary { get; private set; }
        /// <summary>
        /// Late message count. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.LATE_MESSAGE_COUNT"/>
        /// </summary>
        public uint? LateMessageCount { get; private set; }
        /// <summary>
        /// Timeout message count. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.TIMEOUT_MESSAGE_COUNT"/>
        /// </summary>
        public uint? TimeoutMessageCount { get; private set; }
        /// <summary>
        /// Per port message rates summary. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.PORT_SUMMARY"/>
        /// </summary>
        public List<PortMessageSummary> PortSummaryList { get; private set; }
        /// <summary>
        /// Tx error count. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.ERROR_COUNT"/>
        /// </summary>
        public uint? ErrorCount { get; private set; }
        /// <summary>
        /// IP per port display list. This field is valid only if Request.Attributes included <see cref="T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS1"/> to <see cref="T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS8"/>.
        /// </summary>
        public List<PortDetails> PortCountList { get; private set; }
        /// <summary>
        /// Task monitoring information
        /// </summary>
        public IEnumerable<MonitoredTask> TaskInformation { get; private set; }
        /// <summary>
        /// Drive runtime status
        /// </summary>
        public RuntimeStatus RuntimeStatus { get; private set; }
        /// <summary>
        /// Drive system status
        /// </summary>
        public byte SystemStatus { get; private set; }
        /// <summary>
        /// RTMOE state machine trace
        /// </summary>
        public IEnumerable<uint> RtmoeStateMachineTrace { get; private set; }
        /// <summary>
        /// Network Status
        /// </summary>
        public T_NETWORK_STATUS? NetworkStatus { get; private set; }
        /// <summary>
        /// File system space information.
        /// </summary>
        public FileSystemSpaceInfo[] FileSystemSpace { get; set; }

        /// <summary>
        /// Message summary for tx and rx message frequencies
        /// </summary>
        public class MessageSummary
        {
            /// <summary>
            /// Create a new message summary
            /// </summary>
            /// <param name="rx">The rx message frequency</param>
            /// <param name="tx">The tx message frequency</param>
            public MessageSummary(ushort rx, ushort tx)
            {
                Rx = rx;
                Tx = tx;
            }

            /// <summary>
            /// The rx message frequency
            /// </summary>
            public ushort Rx { get; private set; }
            /// <summary>
            /// The tx message frequency
            /// </summary>
            public ushort Tx { get; private set; }
        }

        /// <summary>
        /// Per port particulars
        /// </summary>
        public class PortDetails
        {
            /// <summary>
            /// Port number
            /// </summary>
            public int PortNumber { get; private set; }

            /// <summary>
            /// Rx 64 byte frame count
            /// </summary>
            public UInt32 Rx64 { get; private set; }
            /// <summary>
            /// Rx 65 to 127 byte frame count
            /// </summary>
            public UInt32 Rx127 { get; private set; }
            /// <summary>
            /// Rx 128 to 255 byte frame count
            /// </summary>
            public UInt32 Rx255 { get; private set; }
            /// <summary>
            /// Rx 256 to 511 byte frame count
            /// </summary>
            public UInt32 Rx511 { get; private set; }
            /// <summary>
            /// Rx 512 to 1023 byte frame count
            /// </summary>
            public UInt32 Rx1023 { get; private set; }            
            /// <summary>
            /// Rx over 1024 byte frame count
            /// </summary>
            public UInt32 RxMax { get; private set; }
            /// <summary>
            /// Rx CRC error frame count
            /// </summary>
            public UInt32 RxCrcError { get; private set; }
            /// <summary>
            /// Rx multicast frame count
            /// </summary>
            public UInt32 RxMulticast { get; private set; }
            /// <summary>
            /// Rx broadcast frame count
            /// </summary>
            public UInt32 RxBroadcast { get; private set; }
            /// <summary>
            /// Rx byte count
            /// </summary>
            public UInt32 RxBytes { get; private set; }
            /// <summary>
            /// Tx multicast frame count
            /// </summary>
            public UInt32 TxMulticast { get; private set; }
            /// <summary>
            /// Tx broadcast frame count
            /// </summary>
            public UInt32 TxBroadcast { get; private set; }
            /// <summary>
            /// Tx byte count
            /// </summary>
            public UInt32 TxBytes { get; private set; }

            /// <summary>
            /// Create PortDetails instance
            /// </summary>
            /// <param name="portNumber">Port number (1 to 8)</param>
            /// <param name="rx64">Rx 64 byte frame count</param>
            /// <param name="rx127">Rx 65 to 127 byte frame count</param>
            /// <param name="rx255">Rx 128 to 255 byte frame count</param>
            /// <param name="rx511">Rx 256 to 511 byte frame count</param>
            /// <param name="rx1023">Rx 512 to 1023 byte frame count</param>
            /// <param name="rxMax">Rx over 1024 byte frame count</param>
            /// <param name="rxCrcError">Rx CRC error frame count</param>
            /// <param name="rxMulticast">Rx multicast frame count</param>
            /// <param name="rxBroadcast">Rx broadcast frame count</param>
            /// <param name="rxBytes">Rx byte count</param>
            /// <param name="txMulticast">Tx multicast frame count</param>
            /// <param name="txBroadcast">Tx broadcast frame count</param>
            /// <param name="txBytes">Tx byte count</param>
            public PortDetails(int portNumber,
                                UInt32 rx64, UInt32 rx127, UInt32 rx255, UInt32 rx511, UInt32 rx1023, UInt32 rxMax, UInt32 rxCrcError, UInt32 rxMulticast, UInt32 rxBroadcast, UInt32 rxBytes,
                                UInt32 txMulticast, UInt32 txBroadcast, UInt32 txBytes)
            {
                this.PortNumber = portNumber;
                this.Rx64 = rx64;
                this.Rx127 = rx127;
                this.Rx255 = rx255;
                this.Rx511 = rx511;
                this.Rx1023 = rx1023;
                this.RxMax = rxMax;
                this.RxCrcError = rxCrcError;
                this.RxMulticast = rxMulticast;
                this.RxBroadcast = rxBroadcast;
                this.RxBytes = rxBytes;
                this.TxMulticast = txMulticast;
                this.TxBroadcast = txBroadcast;
                this.TxBytes = txBytes;
            }
        }

        /// <summary>
        /// Per port message summary
        /// </summary>
        public class PortMessageSummary
        {
            /// <summary>
            /// Create a new per port message summary
            /// </summary>
            /// <param name="portNumber">The port number</param>
            /// <param name="rx">The rx message frequency</param>
            /// <param name="tx">The tx message frequency</param>
            public PortMessageSummary(int portNumber, ushort rx, ushort tx)
            {
                PortNumber = portNumber;
                Rx = rx;
                Tx = tx;
            }

            /// <summary>
            /// The port number
            /// </summary>
            public int PortNumber { get; private set; }
            /// <summary>
            /// The rx message frequency
            /// </summary>
            public ushort Rx { get; private set; }
            /// <summary>
            /// The tx message frequency
            /// </summary>
            public ushort Tx { get; private set; }
        }
 

        /// <summary>
        /// Instances are created only through CreateFrom.
        /// </summary>
        private ECMPDiagnosticResponse()
        { }

        /// <summary>
        /// Payload layout: a count byte, then for each entry an attribute byte, a length byte and
        /// the value. The offset is advanced by reference so the caller can keep decoding after
        /// this block.
        /// </summary>
        internal static ECMPDiagnosticResponse CreateFrom(byte[] data, ref int from)
        {
            var ret = new ECMPDiagnosticResponse();
            // A count of zero yields a response with every field left unset.
            var n = data[from++];
            for (int i = 0; i < n; ++i)
            {
                var attribute = (T_DIAGNOSTIC_ATTRIBUTE)data[from++];
                var len = data[from++];
                switch (attribute)
                {
                    case T_DIAGNOSTIC_ATTRIBUTE.DEVICE_STATUS:
                        // The arguments are the received length and the size this attribute
                        // requires. Any mismatch throws, which aborts the whole decode.
                        DataSizeCheck(len, 1);
                        ret.DeviceStatus = (T_DEVICE_STATUS)data[from++];
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.CYCLIC_RATE:
                        DataSizeCheck(len, 2);
                        // Two bytes are read in big-endian order: bytes 01 02 give 0x0102, which
                        // is 258.
                        ret.CyclicRate = (ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                        from += 2;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.CYCLIC_SUMMARY:
                        DataSizeCheck(len, 4);
                        // Rx comes from the first two bytes and Tx from the next two, both
                        // big-endian.
                        ret.CyclicSummary = new MessageSummary((ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from)), (ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from + 2)));
                        from += 4;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.NON_CYCLIC_RATE:
                        DataSizeCheck(len, 2);
                        ret.NonCyclicRate = (ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from));
                        from += 2;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.NON_CYCLIC_SUMMARY:
                        DataSizeCheck(len, 4);
                        ret.NonCyclicSummary = new MessageSummary((ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from)), (ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from + 2)));
                        from += 4;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.LATE_MESSAGE_COUNT:
                        DataSizeCheck(len, 4);
                        ret.LateMessageCount = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.TIMEOUT_MESSAGE_COUNT:
                        DataSizeCheck(len, 4);
                        ret.TimeoutMessageCount = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_SUMMARY:
                        // A later PORT_SUMMARY entry replaces the list rather than appending to
                        // it.
                        ret.PortSummaryList = new List<PortMessageSummary>();
                        // Each port entry is 5 bytes: a port number byte, a big-endian rx ushort
                        // and a big-endian tx ushort. A length of 10 gives 2 entries.
                        var n2 = len / 5;
                        for (int j = 0; j < n2; ++j)
                        {
                            ret.PortSummaryList.Add(new PortMessageSummary(data[from], (ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from + 1)), (ushort)ByteManipulators.SwapByteOrder(BitConverter.ToInt16(data, from + 1 + 2))));
                            from += 5;
                        }
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.ERROR_COUNT:
                        DataSizeCheck(len, 4);
                        ret.ErrorCount = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.MONITORED_TASKS:
                        // Each task record is 3 bytes and is parsed from its own copy. A length of
                        // 9 gives 3 tasks.
                        var task_length = 3; // sizeof(TASKINFO)
                        var task_count = len / task_length;
                        var lst = new List<MonitoredTask>();
                        for (int j = 0; j < task_count; ++j)
                        {
                            var data_row = new byte[task_length];
                            Array.Copy(data, from, data_row, 0, task_length);
                            lst.Add(MonitoredTask.Parse(data_row));
                            from += 3;
                        }
                        ret.TaskInformation = lst;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.RUNTIME_STATUS:
                        DataSizeCheck(len, 4);
                        var res = new byte[4];
                        Array.Copy(data, from, res, 0, 4);
                        ret.RuntimeStatus = RuntimeStatus.Parse(res);
                        from += 4;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.SYSTEM_STATUS:
                        DataSizeCheck(len, 1);
                        ret.SystemStatus = data[from];
                        from++;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.RTMOE_STATE_MACHINE_TRACE:
                        // The trace is a sequence of 4-byte values. A length of 12 gives 3
                        // entries.
                        var dataLength = len / 4;
                        var traceEntries = new List<uint>(dataLength);
                        for (int j = 0; j < dataLength; ++j)
                        {
                            traceEntries.Add(ByteManipulators.SwapByteOrder(BitConverter.ToUInt32(data, from)));
                            from += 4;
                        }
                        ret.RtmoeStateMachineTrace = traceEntries;
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.NETWORK_STATUS:
                        DataSizeCheck(len, 1);
                        ret.NetworkStatus = (T_NETWORK_STATUS)data[from++];
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.FILE_SYSTEM_SPACE:
                        // The entry count is the first byte of the value. Mount point strings have
                        // variable length, so the helper methods advance the offset by reference
                        // rather than by a fixed size.
                        var entryCount = data[from++];
                        ret.FileSystemSpace = new FileSystemSpaceInfo[entryCount];

                        // Each entry is read in order: mount point, total size, free size, the
                        // sizes as big-endian 32-bit values.
                        for (int j = 0; j < entryCount; ++j)
                        {
                            ret.FileSystemSpace[j].MountPoint = ByteManipulators.FromBigEndianBytesSTRING(data, ref from);
                            ret.FileSystemSpace[j].TotalSize = ByteManipulators.FromBigEndianBytesUINT32(data, ref from);
                            ret.FileSystemSpace[j].FreeSize = ByteManipulators.FromBigEndianBytesUINT32(data, ref from);
                        }
                        break;
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS1:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS2:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS3:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS4:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS5:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS6:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS7:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS8:
                    case T_DIAGNOSTIC_ATTRIBUTE.PORT_COUNTERS9:
                        // Port counter entries accumulate in one list across all the PORT_COUNTERS
                        // attributes present.
                        if (null == ret.PortCountList)
                            ret.PortCountList = new List<PortDetails>();

                        // The port number is derived from the attribute value itself, not read
                        // from the payload.
                        var n3 = (int)attribute - 160;
                        // Thirteen big-endian 32-bit counters follow in a fixed order, 13 × 4 = 52
                        // bytes. The length byte is not checked for this attribute.
                        var rx_64 = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rx_127 = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rx_255 = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rx_511 = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rx_1023 = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rxMax = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rxCrcError = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rxMulticast = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rxBroadcast = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var rxBytes = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var txMulitcast = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var txBroadcast = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;
                        var txBytes = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                        from += 4;

                        // The argument order must match the wire order read above, rx counters
                        // first and tx counters last.
                        ret.PortCountList.Add(new PortDetails(n3,
                                    rx_64, rx_127, rx_255, rx_511, rx_1023, rxMax, rxCrcError, rxMulticast, rxBroadcast, rxBytes,
                                    txMulitcast, txBroadcast, txBytes));
                        break;
                    default:
                        // The length of an unknown attribute is never used to skip it, so an
                        // unrecognised attribute aborts the decode instead of being passed over.
                        throw new ArgumentOutOfRangeException();
                }
            }
            return ret;
        }

        /// <summary>
        /// Throws DataSizeMismatchException when the two sizes differ. Callers pass the received
        /// length first and the required size second.
        /// </summary>
        private static void DataSizeCheck(int expectedSize, int actualSize)
        {
            if (expectedSize != actualSize)
                throw new DataSizeMismatchException(expectedSize, actualSize);
        }
    }
    #endregion

    #region Error Message
    /// <summary>
    /// An error message response
    /// </summary>
    public class ECMPErrorMessageResponse : ECMPMessageResponseBase
    {
        /// <summary>
        /// The message error type
        /// </summary>
        public enum T_ERROR_TYPE
        {
            /// <summary>
            /// Response to request with invalid payload
            /// </summary>
            REQUEST = 0,
            /// <summary>
            /// Response to a move with an invalid (non-zero) option field
            /// </summary>
            OPTION = 1,
            /// <summary>
            /// A client-defined emergency was issued, e.g. chords device too hot
            /// </summary>
            EMERGENCY = 2,
            /// <summary>
            /// Client sent a message with an unknown message ID
            /// </summary>
            UNKNOWN = 255,
        }

        /// <summary>
        /// Contains the erorr message response
        /// </summary>
        public ECMPErrorResponse Response { get; set; }

        internal ECMPErrorMessageResponse()
        {
            // Response is always created here, so the decoder can assign its fields without a null
            // check.
            Response = new ECMPErrorResponse();
        }

        /// <summary>
        /// Create an instance of the ECMPErrorMessageResponse class from the contents received from the target
        /// </summary>
        /// <param name="frame">The contents of the error message received from the target</param>
        /// <param name="from">The start of the user packet within the frame to start decoding from</param>
        /// <param name="length">The length of the error message</param>
        /// <returns>New ECMPErrorMessageResponse instance</returns>
        internal static ECMPMessageResponseBase CreateFrom(byte[] frame, int from, int length)
        {
            var ret = new ECMPErrorMessageResponse();
            // An empty error payload is reported as UNKNOWN.
            if (length < 1)
            {
                ret.Response.ErrorType = T_ERROR_TYPE.UNKNOWN;
            }
            else
            {
                // The first byte is the error type and is cast without a range check, so an
                // undefined value passes through unchanged.
                ret.Response.ErrorType = (T_ERROR_TYPE)frame[from++];
                //if 1==length => no attached id/option
                if ((length >= 2))
                {
                    // Only REQUEST and OPTION use the second byte, as the failing message ID or
                    // the option code. For any other type the second byte is ignored.
                    switch (ret.Response.ErrorType)
                    {
                        case T_ERROR_TYPE.REQUEST:
                            // Only one byte is read, and from is not advanced, because the decoder
                            // stops here.
                            ret.Response.RequestID = (ECMPMessageRequestBase.T_MESSAGE_ID)frame[from];
                            break;
                        case T_ERROR_TYPE.OPTION:
                            ret.Response.Option = frame[from];
                            break;
                    }
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// An error message response
    /// </summary>
    public class ECMPErrorResponse : ECMPUserResponse
    {
        /// <summary>
        /// The message request that raised the error
        /// </summary>
        public ECMPMessageRequestBase.T_MESSAGE_ID? RequestID { get; internal set; }

        /// <summary>
        ///  The user packet request that raised the error
        /// </summary>
        public ECMPUserRequest Request { get; internal set; }
        /// <summary>
        /// The option code sent with a move message that raised the error
        /// </summary>
        public int? Option { get; internal set; }
        /// <summary>
        /// The type of error generated by the target
        /// </summary>
        public ECMPErrorMessageResponse.T_ERROR_TYPE ErrorType { get; internal set; }
    }
    #endregion
}
