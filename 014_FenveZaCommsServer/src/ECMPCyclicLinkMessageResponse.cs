/*
 * Decodes a cyclic link reply from a byte buffer into an ECMPCyclicLinkResponse held by the
 * message object. CreateFrom reads a fixed three-byte header of status, error index and mode,
 * then, if bytes remain, parses a mode-specific body while one shared cursor advances past every
 * field read. GET and GET_MAPPINGS bodies are attribute/value pairs whose value width is chosen by
 * the attribute code, so each case must advance the cursor by exactly its field size or every
 * later field is misread. Multi-byte fields are big-endian on the wire.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Decoded received response from the Comms Server relating to the latest cyclic link command issued.
    /// </summary>
    internal class ECMPCyclicLinkMessageResponse : ECMPMessageResponseBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkMessageResponse"/> class.
        /// </summary>
        public ECMPCyclicLinkMessageResponse()
        {
            // Allocated up front so CreateFrom can write fields straight onto Response; fields the
            // reply does not carry stay null or default.
            this.Response = new ECMPCyclicLinkResponse();
        }

        /// <summary>
        /// Gets the response.
        /// </summary>
        /// <value>The response.</value>
        public ECMPCyclicLinkResponse Response
        {
            get;
            internal set;
        }

        /// <summary>
        /// Processes the data into a new message response object
        /// </summary>
        /// <param name="data">The data to convert.</param>
        /// <param name="from">The index of the first item in the data to convert.</param>
        /// <param name="length">The number of bytes to convert.</param>
        /// <param name="messageId">The ECMP message identifier.</param>
        /// <returns></returns>
        public static ECMPCyclicLinkMessageResponse CreateFrom(byte[] data, 
            int from, int length,
            T_MESSAGE_ID messageId)
        {
            ECMPCyclicLinkMessageResponse rspObj = new ECMPCyclicLinkMessageResponse();

            // Exclusive end of this message's bytes; it only detects a header-only reply, and the
            // body is then read by its own embedded counts.
            int to = from + length;

            // Casting through sbyte keeps negative statuses: a byte of 0xFE becomes -2 rather than
            // 254 before conversion to the enum.
            rspObj.Response.Status = (T_CYCLIC_LINK_STATUS)((sbyte)data[from++]);
            rspObj.Response.ErrorIndex = data[from++];
            rspObj.Response.Mode = (T_CYCLIC_LINK_MODE)data[from++];

            // A reply holding only the three header bytes has no body, so mode-specific parsing is
            // skipped and the header alone is returned.
            if (from >= to)
            {
                return rspObj;
            }

            int i;
            switch (rspObj.Response.Mode)
            {
                case T_CYCLIC_LINK_MODE.EXIST:
                    rspObj.Response.Exists = (T_CYCLIC_LINK_EXISTENCE_STATE)data[from++];
                    break;
                case T_CYCLIC_LINK_MODE.LIST:
                    { 
                        // The CYCLIC_LINK2 reply carries each link id as two big-endian bytes, the
                        // legacy reply as one byte; bytes 0x01 0x02 give id 258 in extended form
                        // but two ids, 1 and 2, in legacy form.
                        bool useExtendedId = messageId == T_MESSAGE_ID.RSP_CYCLIC_LINK2_MESSAGE_ID;
                        // Body layout is a one-byte Tx count followed by that many ids, then a
                        // one-byte Rx count and its ids, so each direction lists at most 255
                        // links.
                        byte arrayLen = data[from++];
                        rspObj.Response.TxLinks = new int[arrayLen];
                        for (i = 0; i < arrayLen; i++)
                        {
                            int id;
                            if (useExtendedId)
                            {
                                ushort extendedId;
                                ByteManipulators.FromBigEndianBytesUINT16(data, ref from, out extendedId);
                                id = extendedId;
                            }
                            else
                            {
                                id = data[from++];
                            }
                            rspObj.Response.TxLinks[i] = id;
                        }
                        // The Rx count byte follows directly after the last Tx id, so the Tx list
                        // must be read first for the cursor to land on it.
                        arrayLen = data[from++];
                        rspObj.Response.RxLinks = new int[arrayLen];
                        for (i = 0; i < arrayLen; i++)
                        {
                            int id;
                            if (useExtendedId)
                            {
                                ushort extendedId;
                                ByteManipulators.FromBigEndianBytesUINT16(data, ref from, out extendedId);
                                id = extendedId;
                            }
                            else
                            {
                                id = data[from++];
                            }
                            rspObj.Response.RxLinks[i] = id;
                        }
                    }
                    break;
                case T_CYCLIC_LINK_MODE.SET:
                    {
                        // A one-byte count then one byte per attribute code, listing the
                        // attributes reported as set.
                        byte arrayLen = data[from++];
                        List<T_CYCLIC_LINK_ATTRIBUTE> attribs = new List<T_CYCLIC_LINK_ATTRIBUTE>();
                        for (i = 0; i < arrayLen; i++)
                        {
                            attribs.Add((T_CYCLIC_LINK_ATTRIBUTE)data[from++]);
                        }
                        rspObj.Response.SetAttributes = attribs; 
                    }
                    break;
                case T_CYCLIC_LINK_MODE.GET:
                case T_CYCLIC_LINK_MODE.GET_MAPPINGS:
                    {
                        // Count of attribute/value pairs; each pair is a one-byte attribute code
                        // followed by a value whose width is fixed by that code.
                        int numItems = data[from++];
                        for (i = 0; i < numItems; i++)
                        {
                            T_CYCLIC_LINK_ATTRIBUTE attrib = (T_CYCLIC_LINK_ATTRIBUTE)data[from++];
                            switch (attrib)
                            {
                                case T_CYCLIC_LINK_ATTRIBUTE.STATE:
                                    rspObj.Response.State = (T_CYCLIC_LINK_STATE)data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.LINK_DIRECTION:
                                    rspObj.Response.LinkDirection = (T_CYCLIC_LINK_LINK_DIRECTION)data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONISED:
                                    rspObj.Response.Synchronised = data[from++] != 0;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_OFFSET:
                                    // BitConverter reads in host order, so on a little-endian host
                                    // the swap turns the big-endian wire value into the number:
                                    // bytes 00 00 01 00 read as 0x00010000 and swap to 256. The
                                    // cursor is advanced by hand because BitConverter does not
                                    // move it.
                                    rspObj.Response.MotionEngineCycleOffset = ByteManipulators.SwapByteOrder(BitConverter.ToUInt32(data, from));
                                    from += 4;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.RX_TIMEOUT_HANDLER:
                                    // The handler constructor consumes seven bytes (four-byte
                                    // timeout, action, destination, event type) and throws if
                                    // fewer remain.
                                    rspObj.Response.RxTimeoutHandler = new ECMPCyclicLinkRxTimeout(data, ref from);
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.RX_LATE_DATA_HANDLER:
                                    // Consumes three bytes (action, destination, event type) and
                                    // throws if fewer remain.
                                    rspObj.Response.RxLateDataHandler = new ECMPCyclicLinkRxLateData(data, ref from);
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.TRANSPORT_ADDRESS:
                                    {
                                        from++; // skip transport type, as it should be IPv4
                                        // The next four bytes, in network order, form the IPv4
                                        // address, so five bytes are consumed in total.
                                        byte[] b = new byte[4];
                                        for (int j = 0; j < 4; j++)
                                        {
                                            b[j] = data[from++];
                                        }

                                        rspObj.Response.TransportAddress = new IPAddress(b);
                                    }
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS:
                                    rspObj.Response.MaxMappings = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.NUMBER_OF_MAPPINGS:
                                    rspObj.Response.NumMappings = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_ITEM:
                                    {
                                        // Each MAPPING_ITEM pair adds one mapping; earlier items
                                        // are copied into a new list so repeated items accumulate
                                        // in reply order instead of replacing each other.
                                        List<ECMPCyclicLinkMappingItem> mapItems = new List<ECMPCyclicLinkMappingItem>();
                                        if (rspObj.Response.MappingItems != null)
                                        {
                                            mapItems.AddRange(rspObj.Response.MappingItems);
                                        }
                                        // Reads a one-byte process image offset followed by a
                                        // ParameterAddress, whose own decoder advances the cursor.
                                        mapItems.Add(new ECMPCyclicLinkMappingItem(data, ref from));
                                        rspObj.Response.MappingItems = mapItems;
                                    }
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAPPING_NAME:
                                    // The name value is stepped over as 33 bytes without being
                                    // stored, so decoded mappings keep a null Name.
                                    from += 33;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SAVEABLE:
                                    // Any non-zero byte yields true.
                                    rspObj.Response.Saveable = Convert.ToBoolean(data[from++]);
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SAMPLE_PERIOD:
                                    // Time64.FromBytes takes the offset by value, so the
                                    // eight-byte value is stepped over here explicitly.
                                    rspObj.Response.SamplePeriod = Time64.FromBytes(data, from);
                                    from += 8;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MOTION_ENGINE_CYCLE_DELAY:
                                    rspObj.Response.MotionEngineCycleDelay = Time64.FromBytes(data, from);
                                    from += 8;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.DATA_CHANGE:
                                    rspObj.Response.DataChange = Convert.ToBoolean(data[from++]);
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.LINK_STATUS:
                                    rspObj.Response.LinkStatus = ByteManipulators.FromBigEndianBytesINT32(data, ref from);
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.LINK_NAME:
                                    // A fixed 32-byte ASCII field; trailing NUL padding is
                                    // trimmed, so a 5-character name yields a 5-character string.
                                    rspObj.Response.LinkName = Encoding.ASCII.GetString(data, from, 32).TrimEnd(new char[] { (char)0 });
                                    from += 32;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.TAG:
                                    uint linkTag;
                                    ByteManipulators.FromBigEndianBytesUINT32(data, ref from, out linkTag);
                                    rspObj.Response.LinkTag = linkTag;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.GLOBAL_LINK_STATUS:
                                    rspObj.Response.GlobalLinkStatus = ByteManipulators.FromBigEndianBytesUINT32(data, ref from);
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.RESET_LINK_STATUS_COUNTERS:
                                    rspObj.Response.ResetLinkStatusCounters = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONOUS_TX_MEC_OFFSET:
                                    // Signed, so a wire value of FF FF FF FF decodes to -1.
                                    rspObj.Response.SynchronousTxMecOffset = ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                                    from += 4;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONOUS_RX_MEC_OFFSET:
                                    rspObj.Response.SynchronousRxMecOffset = ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                                    from += 4;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.APPLIED_MEC_DELAY:
                                    rspObj.Response.AppliedMecDelay = Time64.FromBytes(data, from);
                                    from += 8;
                                    break;
                                default:
                                    // Every attribute code from RX_START_COUNTER to
                                    // RX_SYNC_INPUT_COUNTER inclusive is a 16-bit big-endian
                                    // counter stored in StatusCounters under its code; the indexer
                                    // overwrites, so a repeated code keeps its last value.
                                    if (attrib >= T_CYCLIC_LINK_ATTRIBUTE.RX_START_COUNTER && attrib <= T_CYCLIC_LINK_ATTRIBUTE.RX_SYNC_INPUT_COUNTER)
                                    {
                                        rspObj.Response.StatusCounters[attrib] = ByteManipulators.FromBigEndianBytesUINT16(data, ref from);
                                    }
                                    else
                                    {
                                        // Any other code has an unknown width, so parsing cannot
                                        // continue past it and the whole decode fails.
                                        throw new ArgumentOutOfRangeException("data", string.Format("Cyclic Link Attribute {0} not valid for mode {1}.", attrib, rspObj.Response.Mode));
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case T_CYCLIC_LINK_MODE.INFO:
                    {
                        // INFO bodies use the same count plus attribute/value layout, but only
                        // capability attributes are accepted here.
                        int numItems = data[from++];
                        for (i = 0; i < numItems; i++)
                        {
                            T_CYCLIC_LINK_ATTRIBUTE infoType = (T_CYCLIC_LINK_ATTRIBUTE)data[from++];
                            switch (infoType)
                            {
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_RX_LINKS:
                                    // Most capability limits are single bytes, so each lies
                                    // between 0 and 255.
                                    rspObj.Response.MaxRxLinks = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_TX_LINKS:
                                    rspObj.Response.MaxTxLinks = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS_PER_LINK:
                                    rspObj.Response.MaxMappingsPerLink = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_SYNC_RX_LINKS:
                                    rspObj.Response.MaxSyncRxLinks = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_SYNC_TX_LINKS:
                                    rspObj.Response.MaxSyncTxLinks = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS_PER_SYNC_LINK:
                                    rspObj.Response.MaxMappingsPerSyncLink = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.PROCESS_AT_QUEUE_DEPTH:
                                    rspObj.Response.ProcessAtQueueDepth = data[from++];
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.MEC_PERIOD:
                                    // Four big-endian bytes are read as signed and then
                                    // reinterpreted as unsigned, so a set top bit gives a value
                                    // above int.MaxValue rather than a negative one.
                                    rspObj.Response.BaseMotionEngineCyclePeriod = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                                    from += 4;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONOUS_TX_MEC_OFFSET:
                                    rspObj.Response.SynchronousTxMecOffset = ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                                    from += 4;
                                    break;
                                case T_CYCLIC_LINK_ATTRIBUTE.SYNCHRONOUS_RX_MEC_OFFSET:   
                                    rspObj.Response.SynchronousRxMecOffset = ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
                                    from += 4;
                                    break;
                                default:
                                    // An unrecognised code cannot be stepped over because its
                                    // width is unknown.
                                    throw new ArgumentOutOfRangeException("data", string.Format("Cyclic Link Attribute {0} not valid for mode {1}.", infoType, rspObj.Response.Mode));
                            }
                        }
                    }
                    break;
                case T_CYCLIC_LINK_MODE.CREATE:
                case T_CYCLIC_LINK_MODE.EDIT:
                case T_CYCLIC_LINK_MODE.FINALISE:
                case T_CYCLIC_LINK_MODE.DELETE:
                // For these modes any bytes after the header are left unread.
                default:
                    // Do nothing more
                    break;

            }

            // The caller's from is passed by value, so it is not advanced, and the number of bytes
            // consumed is not reported back.
            return rspObj;
        }
    }
}
