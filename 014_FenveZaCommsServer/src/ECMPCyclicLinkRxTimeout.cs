using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A timeout handling structure
    /// </summary>
    [System.Diagnostics.DebuggerDisplay(@"Action={Action}, EventDestination={EventDestination}, EventType={EventType}, Timeout={Timeout}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes")]
    public class ECMPCyclicLinkRxTimeout
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkRxTimeout"/> class.
        /// </summary>
        /// <param name="action">The action to take when the time has expired.</param>
        /// <param name="timeout">The timeout period in milliseconds.</param>
        /// <param name="eventDestination">The event destination.</param>
        /// <param name="eventType">Type of the event.</param>
        public ECMPCyclicLinkRxTimeout(T_CYCLIC_LINK_TIMEOUT_ACTION action, uint timeout, int eventDestination, int eventType)
        {
            Action = action;
            Timeout = timeout;
            EventDestination = eventDestination;
            EventType = eventType;
        }

        /// <summary>
        /// Gets the amount of time in milliseconds to wait until a timeout is declared if no data is received.
        /// </summary>
        /// <value>The receive timeout.</value>
        public uint Timeout { get; private set; }

        /// <summary>
        /// Gets the action to perform when a timeout is detected.
        /// </summary>
        /// <value>The receive timeout action.</value>
        public T_CYCLIC_LINK_TIMEOUT_ACTION Action { get; private set; }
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


        internal ECMPCyclicLinkRxTimeout(byte[] data, ref int from)
        {
            // Seven bytes are needed: a four-byte big-endian timeout followed by three one-byte
            // fields.
            if (data.Length - from < 7)
            {
                throw new ArgumentOutOfRangeException("data", "data should be at least 7 bytes");
            }
            
            // The bytes are read as signed, swapped, then cast to uint. For example, wire bytes 00
            // 00 03 E8 give 1000.
            Timeout = (uint)ByteManipulators.SwapByteOrder(BitConverter.ToInt32(data, from));
            from = from + 4;
            Action = (T_CYCLIC_LINK_TIMEOUT_ACTION)data[from++];
            EventDestination = data[from++];
            EventType = data[from++];
        }

        internal byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            // The timeout is written big-endian, in the same order the decoding constructor reads,
            // so a value survives the round trip.
            bytes.AddRange(BitConverter.GetBytes(ByteManipulators.SwapByteOrder((int)Timeout)));
            bytes.Add((byte)Action);
            bytes.Add((byte)EventDestination);
            bytes.Add((byte)EventType);
            return bytes.ToArray();
        }
    }
}
