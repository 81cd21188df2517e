using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a communications protocol and port.
    /// Hash-table friendly
    /// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("{Value},{ComPort},{BaudRate}")]
	public class Protocol : ISerializable, ICloneable
    {
        /// <summary>The type of communications protocol to use</summary>
		public enum T_PROTOCOL
        {
            /// <summary>
            /// Numeric values are cast and compared as ints in Equals and written into serialized
            /// data, so existing members keep their numbers.
            /// </summary>
            RTU = 0,
            ETHERNET = 1,
            BLUETOOTH_LE = 2,
            CUSTOM = 3,
        };

        /// <summary>
        /// The type of communications protocol to use
        /// </summary>
		public T_PROTOCOL Value { get; set; }

        /// <summary>
        /// The serial port baud rate, see <see cref="FenveZa.CommsServer.BaudRate.T_BAUD_RATE"/>
        /// This has no meaning if the protocol isn't serial
        /// </summary>
		public BaudRate.T_BAUD_RATE BaudRate { get; set; }

        /// <summary>
        /// The COM port to use for serial communications
        /// </summary>
		public int ComPort { get; set; }

        /// <summary>
        /// A unique GUID for using custom comms (media agnostic) protocols
        /// </summary>
        public System.Guid CustomProtocolIdentifier { get; set; }

        /// <summary>
        /// Initialises a default protocol to be RTU on COM1 at 19200 baud
        /// </summary>
		public Protocol()
		{
			// RTU on COM1 at 19200 baud. Deserialization runs this constructor first, so these are
			// the values before the stored ones overwrite them.
			Value = T_PROTOCOL.RTU;
			BaudRate = FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_19200;
			ComPort = 1;
		}

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>True if the specified Object is the same as the current Object</returns>
		public override bool Equals(object obj)
		{
			// The type check also rejects null, so the cast below never yields null.
			if (obj == null || !(obj is Protocol))
			{
				return false;
			}
			Protocol B = (obj as Protocol);
			// All Ethernet protocols compare equal regardless of other fields, so every Ethernet
			// user shares one port in PortManager.
			if ((Value == T_PROTOCOL.ETHERNET) && (B.Value == T_PROTOCOL.ETHERNET))
				return true;
			// Bluetooth LE is treated like Ethernet: there is one shared port for all users.
			if ((Value == T_PROTOCOL.BLUETOOTH_LE) && (B.Value == T_PROTOCOL.BLUETOOTH_LE))
				return true;
			// Serial ports match only when both the COM port and the baud rate match. The same COM
			// port at two baud rates gives two distinct Protocol values.
			if ((Value == (int)T_PROTOCOL.RTU) && (B.Value == (int)T_PROTOCOL.RTU))
				return (BaudRate == B.BaudRate) && (ComPort == B.ComPort);
			// Custom protocols are told apart only by their GUID.
			if ((Value == T_PROTOCOL.CUSTOM) && (B.Value == T_PROTOCOL.CUSTOM))
				return (CustomProtocolIdentifier.Equals(B.CustomProtocolIdentifier));
			// Reached when the two protocol types differ.
			return false;
		}

        /// <summary>
        /// Returns an Ethernet protocol
        /// </summary>
        public static Protocol EthernetProtocol()
        {
            return new Protocol { Value = T_PROTOCOL.ETHERNET };
        }

        /// <summary>
        /// Returns a Bluetooth LE protocol
        /// </summary>
        public static Protocol BluetoothLEProtocol()
        {
            return new Protocol { Value = T_PROTOCOL.BLUETOOTH_LE };
        }

        /// <summary>
        /// Returns an RTU protocol
        /// </summary>
        public static Protocol RTUProtocol(int comPort, BaudRate.T_BAUD_RATE baudRate)
        {
            return new Protocol { Value = T_PROTOCOL.RTU, BaudRate = baudRate, ComPort = comPort};
        }

        /// <summary>
        /// Returns an RTU protocol on the lowest numbered available COM port
        /// </summary>
        public static Protocol DefaultRTUProtocol()
        {
            // Copied into a list so it can be sorted in place. The "lowest numbered" choice relies
            // on the sort order of ComPortInformation.
            var ports = new List<ComPortInformation>(ComPortHelper.GetPorts());
            ports.Sort();
            // With no ports present the result is COM port 0.
            int port = ports.Count > 0 ? ports[0].PortNumber : 0;

            return RTUProtocol(port, FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_19200);
        }

        /// <summary>
        /// Get a custom identified protocol
        /// </summary>
        public static Protocol CustomProtocol(System.Guid protocolIdentifier)
        {
            return new Protocol { Value = T_PROTOCOL.CUSTOM, CustomProtocolIdentifier = protocolIdentifier };
        }

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor for the <see cref="System.Runtime.Serialization.ISerializable"/> interface,
        /// called by serialization methods to restore the object.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to read 
        /// the data from.</param>
        /// <param name="context">The source for this serialization.</param>
        protected Protocol(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Runs after this(), so fields missing from the stream keep their constructor
            // defaults.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The key names must match those written in GetObjectData, or GetValue throws.
            BaudRate = (BaudRate.T_BAUD_RATE)info.GetValue("BaudRate", typeof(BaudRate.T_BAUD_RATE));
            Value = (T_PROTOCOL)info.GetValue("Protocol", typeof(T_PROTOCOL));
            ComPort = (int)info.GetValue("ComPort", typeof(int));
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "CustomProtocolIdentifier")
                    CustomProtocolIdentifier = (System.Guid)info.GetValue("CustomProtocolIdentifier", typeof(System.Guid));
            }
        }

        /// <summary>
        /// Implementation of <see cref="System.Runtime.Serialization.ISerializable"/> interface, called by 
        /// serialization methods to save the object.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate 
        /// with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // BaudRate, Protocol and ComPort are written, and CustomProtocolIdentifier for a custom
            // protocol. Any change here must be matched in the deserialization constructor.
            info.AddValue("BaudRate", BaudRate, typeof(BaudRate.T_BAUD_RATE));
            info.AddValue("Protocol", Value, typeof(T_PROTOCOL));
            info.AddValue("ComPort", ComPort);
            if (Value == T_PROTOCOL.CUSTOM)
                info.AddValue("CustomProtocolIdentifier", CustomProtocolIdentifier, typeof(System.Guid));
        }
        #endregion ISerializable Members

        #region ICloneable Members
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // A shallow copy is enough because every field is a value type.
            return MemberwiseClone();
        }
        #endregion ICloneable Members

        /// <summary>
        /// Returns the hashcode for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Non-RTU protocols hash on the type alone. This stays consistent with Equals, which
            // treats all Ethernet or all Bluetooth values as equal.
            if (Value != T_PROTOCOL.RTU)
                return Value.GetHashCode();
            // Mixes the three fields that RTU equality depends on, using the multiplier 397
            // between steps.
            return (((Value.GetHashCode() * 397) ^ BaudRate.GetHashCode()) * 397) ^ ComPort;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Protocol"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Protocol"/>.</returns>
        public override string ToString()
        {
            if (Value == T_PROTOCOL.ETHERNET)
            {
                return "Ethernet";
            }
            else if (Value == T_PROTOCOL.BLUETOOTH_LE)
            {
                return "BluetoothLE";
            }
            else
            {
                // Every type other than Ethernet and Bluetooth LE uses this format, for example
                // "RTU;COM3;BAUD_19200".
                return string.Format("RTU;COM{0};{1}", ComPort, BaudRate);
            }
        }
	};
}
