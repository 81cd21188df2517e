/*
 * Holds the decoded reply to a sync-info request: an overall status, a per-attribute status table,
 * and typed values for the attributes a GET returned. The raw body sits in ResponseData until
 * Request is assigned, and that assignment runs the parser, so ResponseData must be filled first.
 * The parser walks the body once with a single cursor. It uses the request type to tell whether
 * each entry carries a length-prefixed value (GET) or only an attribute and a status. Nullable
 * values that were not returned stay null, and their outcome is available through
 * GetAttributeStatus.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPSyncInfoResponse : ECMPUserResponse
    {
        private ECMPSyncInfoRequest _request;
        /// <summary>
        /// The reference is readonly but the dictionary is filled and overwritten during parsing,
        /// one entry per attribute code.
        /// </summary>
        private readonly Dictionary<T_SYNC_INFO_ATTRIBUTE, T_SYNC_INFO_STATUS> _attributeInfo;

        public ECMPSyncInfoRequest Request
        {
            get { return _request; }
            // Assigning the request immediately parses ResponseData, so a null ResponseData throws
            // here. Assigning again parses the same bytes once more and overwrites the dictionary
            // entries and the values.
            internal set
            {
                _request = value;
                ProcessResponseData();
            }
        }

        internal byte[] ResponseData { get; set; }

        /// <summary>
        /// Request.Mode wrapper
        /// </summary>
        public T_SYNC_INFO_REQUEST_MODE Mode
        {
            // Throws NullReferenceException until Request has been assigned.
            get { return _request.Mode; }
        }

        /// <summary>
        /// Taken from the first body byte. It is lowered from OK to OK_WITH_FAILURES when an entry
        /// fails to decode.
        /// </summary>
        public T_SYNC_INFO_OVERALL_STATUS OverallStatus { get; set; }

        public Dictionary<T_SYNC_INFO_ATTRIBUTE, T_SYNC_INFO_STATUS> AttributeInfo
        {
            get { return _attributeInfo; }
        }

        /// <summary>
        /// Each nullable value stays null unless its attribute came back OK, with exactly the
        /// expected length, in a GET reply.
        /// </summary>
        public byte? SyncStatus { get; internal set; }
        public ulong? GrandmasterEUI { get; internal set; }
        public uint? MotionCycleTime { get; internal set; }
        public int? JitterFromGM { get; internal set; }
        public uint? JitterThreshold { get; internal set; }
        public uint? PTPTime { get; internal set; }
        public T_SYNC_INFO_PROTOCOL_LAYER? ProtocolLayer { get; internal set; }
        public T_SYNC_INFO_DELAY_METHOD? DelayMethod { get; internal set; }
        public T_SYNC_INFO_ONE_STEP_TWO_STEP? OneStepTwoStep { get; internal set; }
        public byte? InhibitDriveSync { get; internal set; }
        public byte? PreferredSyncMaster { get; internal set; }
        public byte? ClockDomain { get; internal set; }
        public uint? SyncStableWindow { get; internal set; }
        /// <summary>
        /// Unlike the others this is a plain bool, so an absent attribute and a reported false both
        /// read as false.
        /// </summary>
        public bool IsGrandMaster { get; internal set; }

        public ECMPSyncInfoResponse()
        {
            _attributeInfo = new Dictionary<T_SYNC_INFO_ATTRIBUTE, T_SYNC_INFO_STATUS>();
        }

        /// <summary>
        /// Attributes that did not appear in the reply report ATTRIBUTE_NOT_FOUND rather than
        /// throwing.
        /// </summary>
        public T_SYNC_INFO_STATUS GetAttributeStatus(T_SYNC_INFO_ATTRIBUTE attribute)
        {
            T_SYNC_INFO_STATUS ret;
            return _attributeInfo.TryGetValue(attribute, out ret) ? ret : T_SYNC_INFO_STATUS.ATTRIBUTE_NOT_FOUND;
        }

        private void ProcessResponseData()
        {
            // Cursor into ResponseData. Every read below advances it, so entries must be consumed
            // strictly in order.
            int from = 0;

            // Body layout: the overall status and the entry count come first. Each entry then has
            // an attribute byte and a status byte, and in GET replies also a length byte followed
            // by that many value bytes. Example: [overall, 1, SYNC_STATUS, OK, 1, 5] sets
            // SyncStatus to 5.
            OverallStatus = (T_SYNC_INFO_OVERALL_STATUS)ResponseData[from++];

            // A count of 0 leaves the table empty and reads nothing more.
            byte noOfEntries = ResponseData[from++];

            // process each attribute individually from the response data
            while (noOfEntries-- > 0)
            {
                var attribute = (T_SYNC_INFO_ATTRIBUTE)ResponseData[from++];
                var attrStatus = (T_SYNC_INFO_STATUS)ResponseData[from++];
                // The status is recorded before the value is parsed, so entries that fail are
                // still listed. The catch below may overwrite it.
                _attributeInfo[attribute] = attrStatus;

                // if this is a 'get' response, parse the extra data
                if (Request is EcmpSyncInfoGetRequest)
                {
                    // The length byte is present only in GET replies. SET replies carry just the
                    // attribute and status bytes, so each SET entry is two bytes.
                    var dataLength = ResponseData[from++];

                    // skip the data bytes if a failure has been reported
                    if (attrStatus != T_SYNC_INFO_STATUS.OK)
                    {
                        // The length byte still lets the cursor step over a value whose status is
                        // not OK; the property for that attribute is left untouched.
                        from += dataLength;
                        continue;
                    }

                    // Only ArgumentOutOfRangeException is caught. Reading past the end of
                    // ResponseData throws IndexOutOfRangeException, which leaves this method and
                    // the Request setter.
                    try
                    {
                        // Each case checks the exact length before reading anything. So whenever a
                        // case throws, the cursor still points at the value's first byte.
                        switch (attribute)
                        {
                            case T_SYNC_INFO_ATTRIBUTE.SYNC_STATUS:
                                // Only this exact length is accepted; a longer value is rejected,
                                // not truncated.
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                SyncStatus = ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.GRANDMASTER_EUI:
                                if (dataLength != 0x08)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x08, dataLength));
                                }
                                // BitConverter reads in host byte order, and the swap applied
                                // afterwards produces the value from the eight wire bytes. The
                                // cast to UInt64 keeps the bit pattern in an unchecked context, so
                                // a top bit of 1 gives a value above Int64.MaxValue rather than a
                                // negative one.
                                var gmEui = BitConverter.ToInt64(ResponseData, from);
                                GrandmasterEUI = (UInt64)ByteManipulators.SwapByteOrder(gmEui);
                                from += 0x08;
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.MOTION_CYCLE_TIME:
                                if (dataLength != 0x04)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x04, dataLength));
                                }
                                // Four-byte values follow the same pattern. On a little-endian
                                // host, wire bytes 00 00 00 0A read as 0x0A000000, and the swap
                                // has to reverse them to give 10.
                                var motionCycleTime = BitConverter.ToInt32(ResponseData, from);
                                MotionCycleTime = (uint)ByteManipulators.SwapByteOrder(motionCycleTime);
                                from += 4;
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.JITTER_FROM_GM:
                                if (dataLength != 0x04)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x04, dataLength));
                                }
                                var jitterFromGm = BitConverter.ToInt32(ResponseData, from);
                                // There is no unsigned cast here, so a negative jitter stays
                                // negative.
                                JitterFromGM = ByteManipulators.SwapByteOrder(jitterFromGm);
                                from += 4;
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.JITTER_THRESHOLD:
                                if (dataLength != 0x04)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x04, dataLength));
                                }
                                var jitterThreshold = BitConverter.ToInt32(ResponseData, from);
                                JitterThreshold = (uint)ByteManipulators.SwapByteOrder(jitterThreshold);
                                from += 4;
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.PTP_TIME:
                                if (dataLength != 0x04)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x04, dataLength));
                                }
                                var ptpTime = BitConverter.ToInt32(ResponseData, from);
                                PTPTime = (uint)ByteManipulators.SwapByteOrder(ptpTime);
                                from += 4;
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.PROTOCOL_LAYER:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                // The byte is cast to the enum without a range check, so an
                                // undefined code is stored as it is.
                                ProtocolLayer = (T_SYNC_INFO_PROTOCOL_LAYER)ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.DELAY_METHOD:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                DelayMethod = (T_SYNC_INFO_DELAY_METHOD)ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.ONE_STEP_TWO_STEP:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                OneStepTwoStep = (T_SYNC_INFO_ONE_STEP_TWO_STEP)ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.INHIBIT_DRIVE_SYNC:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                InhibitDriveSync = ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.PREFERRED_SYNC_MASTER:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                PreferredSyncMaster = ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.CLOCK_DOMAIN:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                ClockDomain = ResponseData[from++];
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.SYNC_STABLE_WINDOW:
                                if (dataLength != 0x04)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x04, dataLength));
                                }
                                var syncStableWindow = BitConverter.ToInt32(ResponseData, from);
                                SyncStableWindow = (uint)ByteManipulators.SwapByteOrder(syncStableWindow);
                                from += 4;
                                break;

                            case T_SYNC_INFO_ATTRIBUTE.IS_GRANDMASTER:
                                if (dataLength != 0x01)
                                {
                                    throw new ArgumentOutOfRangeException(string.Format("Attribute Data Length mismatch, expected {0}, got {1}", 0x01, dataLength));
                                }
                                // Any nonzero byte counts as true.
                                IsGrandMaster = ResponseData[from++] > 0;
                                break;

                            default:
                                // An attribute code with no case is handled like a length
                                // mismatch: its status becomes ATTR_LEN_NOT_MSATCH and its value
                                // bytes are skipped.
                                throw new ArgumentOutOfRangeException(string.Format("Unknow attribute specified: {0}", attribute));
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // Every throw happens before the value is read, so advancing by dataLength
                        // from the current cursor lands on the next entry. Example: SYNC_STATUS
                        // sent with length 2 skips both bytes and is marked ATTR_LEN_NOT_MSATCH.
                        _attributeInfo[attribute] = T_SYNC_INFO_STATUS.ATTR_LEN_NOT_MSATCH;
                        // Only an OK overall status is lowered, so any other status sent in the
                        // reply is kept.
                        if (OverallStatus == T_SYNC_INFO_OVERALL_STATUS.OK) OverallStatus = T_SYNC_INFO_OVERALL_STATUS.OK_WITH_FAILURES;
                        // Skip remaining data
                        from += dataLength;
                    }
                }
            }
        }
    }
}
