using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Response to a cyclic link request
    /// </summary>
    public class ECMPCyclicLinkResponse : ECMPUserResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkResponse"/> class.
        /// </summary>
        public ECMPCyclicLinkResponse()
        {
            // Capacity is sized to cover every counter attribute from RX_START_COUNTER to
            // RX_SYNC_INPUT_COUNTER inclusive. The dictionary holds only the counters the reply
            // actually contained.
            StatusCounters = new Dictionary<T_CYCLIC_LINK_ATTRIBUTE, uint>(T_CYCLIC_LINK_ATTRIBUTE.RX_SYNC_INPUT_COUNTER - T_CYCLIC_LINK_ATTRIBUTE.RX_START_COUNTER + 1);
        }

        /// <summary>
        /// Gets or sets the original request.
        /// </summary>
        /// <value>The request.</value>
        public ECMPCyclicLinkRequestBase Request { get; set; }

        /// <summary>
        /// Gets or sets the status of the cyclic link command
        /// </summary>
        /// <value>The command status.</value>
        public T_CYCLIC_LINK_STATUS Status { get; set; }
        /// <summary>
        /// Attribute number/mapping index for set/get commands 
        /// </summary>
        /// <value>The index of the error.</value>
        public int? ErrorIndex { get; internal set; }

        /// <summary>
        /// Gets cyclic link command mode
        /// </summary>
        /// <value>The mode.</value>
        public T_CYCLIC_LINK_MODE Mode { get; internal set; }

        /// <summary>
        /// Gets attributes that have been set for a set command
        /// </summary>
        /// <value>The set attributes.</value>
        public IEnumerable<T_CYCLIC_LINK_ATTRIBUTE> SetAttributes { get; internal set; }

        /// <summary>
        /// Gets cyclic link state
        /// </summary>
        /// <value>The state.</value>
        public T_CYCLIC_LINK_STATE? State { get; set; }

        /// <summary>
        /// Gets sync or async cyclic link
        /// </summary>
        /// <value>The direction of the link.</value>
        public T_CYCLIC_LINK_LINK_DIRECTION? LinkDirection { get; set; }


        /// <summary>
        /// Gets cyclic link resynchronisation state
        /// </summary>
        /// <value></value>
        public bool? Synchronised { get; internal set; }

        /// <summary>
        /// Gets current value of the Motion Engine cycle counter used to resynchronise a cyclic link.
        /// </summary>
        /// <value></value>
        public uint? MotionEngineCycleOffset { get; internal set; }

        /// <summary>
        /// Gets how often this cyclic link is to be processed.
        /// </summary>
        /// <remarks>Value is relative to the Motion Engine cycle period.
        /// Value is N/A if <see cref="LinkDirection"/> is not <see cref="T_CYCLIC_LINK_LINK_DIRECTION.SYNC_TX"/> or <see cref="T_CYCLIC_LINK_LINK_DIRECTION.SYNC_RX"/>.
        /// </remarks>
        /// <value>The sample period.</value>
        public Time64? SamplePeriod { get; internal set; }

        /// <summary>
        /// Gets how many Motion Engine cycles to delay this link by.
        /// </summary>
        /// <remarks>Value is N/A if <see cref="LinkDirection"/> is not <see cref="T_CYCLIC_LINK_LINK_DIRECTION.SYNC_TX"/> or <see cref="T_CYCLIC_LINK_LINK_DIRECTION.SYNC_RX"/>.</remarks>
        /// <value>The motion engine cycle delay.</value>
        public Time64? MotionEngineCycleDelay { get; internal set; }


        /// <summary>
        /// Gets whether only changed data is to be sent across the link (true), or whether all data is to be sent every cycle (false).
        /// </summary>
        /// <value>The data change.</value>
        public bool? DataChange { get; internal set; }

        /// <summary>
        /// Gets or sets the Transmit Timeout action and Receive Timeout action.
        /// </summary>
        /// <value>The receive timeout handler.</value>
        public ECMPCyclicLinkRxTimeout RxTimeoutHandler { get; set; }

        /// <summary>
        /// Gets or sets the Receive Late Data Action or Synchronisation action
        /// </summary>
        /// <value>The receive late data handler.</value>
        public ECMPCyclicLinkRxLateData RxLateDataHandler { get; set; }

        /// <summary>
        /// Gets or sets IPv4 Multicast address for MVF-style links.
        /// </summary>
        /// <value>The transport address.</value>
        public System.Net.IPAddress TransportAddress { get; set; }

        /// <summary>
        /// Gets the maximum number of mappings
        /// </summary>
        /// <value>The maximum mappings.</value>
        public int? MaxMappings { get; internal set; }

        /// <summary>
        /// Gets the number of mappings
        /// </summary>
        /// <value>The num mappings.</value>
        public int? NumMappings { get; internal set; }

        /// <summary>
        /// Gets mapping definitions
        /// </summary>
        /// <value>The mapping items.</value>
        public IEnumerable<ECMPCyclicLinkMappingItem> MappingItems { get; set; }

        /// <summary>
        /// Gets whether the link is saveable to MFI or not.
        /// </summary>
        /// <value>The saveable.</value>
        public bool? Saveable { get; internal set; }

        /// <summary>
        /// Gets whether the cyclic link exists
        /// </summary>
        public T_CYCLIC_LINK_EXISTENCE_STATE? Exists { get; set; }

        /// <summary>
        /// Gets or sets an array of the ids of all Tx cyclic links that exist.
        /// </summary>
        /// <value>The tx links.</value>
        public int[] TxLinks { get; set; }

        /// <summary>
        /// Gets or sets an array of the ids of all Rx cyclic links that exist.
        /// </summary>
        /// <value>The rx links.</value>
        public int[] RxLinks { get; set; }

        /// <summary>
        /// Gets or sets Maximum number of Asynchronous and Synchronous Rx cyclic links that the product can support.
        /// </summary>
        /// <value>The max rx links.</value>
        public int? MaxRxLinks { get; set; }
        /// <summary>
        /// Gets or sets Maximum number of Asynchronous and Synchronous Tx cyclic links that the product can support.
        /// </summary>
        /// <value>The max tx links.</value>
        public int? MaxTxLinks { get; set; }
        /// <summary>
        /// Gets or sets the Maximum number of mappings that can exist on any single asynchronous cyclic link.
        /// </summary>
        /// <value>The max mappings per link.</value>
        public int? MaxMappingsPerLink { get; set; }
        /// <summary>
        /// Gets or sets the Maximum number of Synchronous Rx cyclic links that the product can support.
        /// </summary>
        /// <value>The max sync rx links.</value>
        public int? MaxSyncRxLinks { get; set; }
        /// <summary>
        /// Gets or sets the Maximum number of Synchronous Tx cyclic links that the product can support.
        /// </summary>
        /// <value>The max sync tx links.</value>
        public int? MaxSyncTxLinks { get; set; }
        /// <summary>
        /// Gets or sets the Maximum number of mappings that can exist on any single synchronous cyclic link.
        /// </summary>
        /// <value>The max mappings per sync link.</value>
        public int? MaxMappingsPerSyncLink { get; set; }

        /// <summary>
        /// Gets or sets where in the Motion Engine queue the cyclic link processing function will be inserted.
        /// </summary>
        /// <value>The process at queue depth.</value>
        public int? ProcessAtQueueDepth { get; set; }
        /// <summary>
        /// Gets or sets the base Motion Engine cycle period in microseconds.
        /// </summary>
        /// <value>The base period of the motion engine cycle.</value>
        public uint? BaseMotionEngineCyclePeriod { get; set; }

        /// <summary>
        /// Gets or sets the link status for asynchronous links
        /// </summary>
        /// <value>The status of the link.</value>
        public int? LinkStatus { get; set; }


        /// <summary>
        /// Gets the link name.
        /// </summary>
        /// <value>The name of the link.</value>
        public string LinkName { get; internal set; }

        /// <summary>
        /// Gets the link tag.
        /// </summary>
        /// <value>The link tag.</value>
        public uint LinkTag { get; internal set; }

        /// <summary>
        /// Gets the link status counters, keyed by their counter attribute.
        /// </summary>
        /// <value>The status counters.</value>
        public Dictionary<T_CYCLIC_LINK_ATTRIBUTE,uint> StatusCounters { get; private set; }

        /// <summary>
        /// Gets or sets the sum of each cyclic link's Link Status value.
        /// </summary>
        /// <value>The global link status.</value>
        public uint? GlobalLinkStatus { get; set; }

        /// <summary>
        /// Gets or sets a byte used to specify which counters should be reset.
        /// </summary>
        /// <value>The reset link status counters.</value>
        public byte? ResetLinkStatusCounters { get; set; }

        /// <summary>
        /// Gets a delay applied to a synchronous link to ensure the link is processing at it's expected time.
        /// </summary>
        /// <value>The applied MEC delay.</value>
        public Time64? AppliedMecDelay { get; internal set; }
        /// <summary>
        /// Gets the offset used in the synchronous RX link to cause the link to be processed in the desired Motion Engine cycle.
        /// </summary>
        /// <value>The synchronous receive MEC offset.</value>
        public int? SynchronousRxMecOffset { get; internal set; }
        /// <summary>
        /// Gets the offset used in the synchronous TX link to cause the link to be processed in the desired Motion Engine cycle.
        /// </summary>
        /// <value>The synchronous tx MEC offset.</value>
        public int? SynchronousTxMecOffset { get; internal set; }
    }
}
