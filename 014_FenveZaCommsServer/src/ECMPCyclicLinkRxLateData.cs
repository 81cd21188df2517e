using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A late data or late synchronised line action
    /// </summary>
    [System.Diagnostics.DebuggerDisplay(@"Action={Action}, EventDestination={EventDestination}, EventType={EventType}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes")]
    public class ECMPCyclicLinkRxLateData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkRxLateData"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="eventDestination">The event destination.</param>
        /// <param name="eventType">Type of the event.</param>
        public ECMPCyclicLinkRxLateData(T_CYCLIC_LINK_LATE_DATA_ACTION action, int eventDestination, int eventType)
        {
            Action = action;
            EventDestination = eventDestination;
            EventType = eventType;
        }

        /// <summary>
        /// Gets the action to perform when late data or synchronised line is detected.
        /// </summary>
        /// <value>The receive timeout action.</value>
        public T_CYCLIC_LINK_LATE_DATA_ACTION Action { get; private set; }
        /// <summary>
        /// Gets the network event destination address.
        /// </summary>
        /// <value>The network event destination.</value>
        /// <remarks>
        /// Comms port between 550 and 559 or UDP multicast address and port number.
        /// </remarks>
        public int EventDestination { get; private set; }
        /// <summary>
        /// Gets the network event type if the event destination is a comms port.
        /// </summary>
        /// <value>The network event type.</value>
        public int EventType { get; private set; }


        internal ECMPCyclicLinkRxLateData(byte[] data, ref int from)
        {
            // At least three bytes must remain: action, event destination and event type, one byte
            // each.
            if (data.Length - from < 3)
            {
                throw new ArgumentOutOfRangeException("data", "data should be at least 3 bytes");
            }
            Action = (T_CYCLIC_LINK_LATE_DATA_ACTION)data[from++];
            // Only one byte is read for the destination, so values above 255 do not round-trip
            // through ToBytes.
            EventDestination = data[from++];
            EventType = data[from++];
        }

        internal byte[] ToBytes()
        {
            // Each field is truncated to one byte, mirroring the decoding constructor.
            return new byte[3]{(byte)Action, (byte)EventDestination, (byte)EventType};
        }
    }
}
