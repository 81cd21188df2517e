using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connection;

namespace FenveZa.Connect.Views.ProjectOverview.Addresses
{
    /// <summary>
    /// Prefix that allows us to populate the address of a drive that
    /// does not have any valid address info.
    /// </summary>
    public abstract class AddressPrefix : ICloneable
    {
        /// <summary>
        /// How to display the contents of this additional prefix
        /// </summary>
        public abstract string DisplayText { get; }

        /// <summary>
        /// Clone this prefix
        /// </summary>
        /// <returns>A clone of this prefix</returns>
        public abstract object Clone();

        /// <summary>
        /// Update the address of a drive to contain this prefix
        /// </summary>
        /// <param name="oldAddress">The drive's original connection address</param>
        /// <returns>A new address</returns>
        internal abstract CommsAddress ConvertAddress(CommsAddress oldAddress);

        /// <summary>
        /// Gets the string to display in the drop-down menu
        /// </summary>
        public override string ToString() => DisplayText;
    }

    /// <summary>
    /// The prefix holds only the leading octets of an IPv4 address. The remaining octets come from
    /// the drive's existing address.
    /// </summary>
    public class EthernetPrefix : AddressPrefix, IEquatable<EthernetPrefix>
    {
        /// <summary>
        /// Create an Ethernet prefix
        /// </summary>
        internal EthernetPrefix(byte[] bytes)
        {
            // The array is stored as given. Clone passes the same array to the new instance.
            this.Bytes = bytes;
        }

        /// <summary>
        /// How to display the contents of this adaptor
        /// </summary>
        public override string DisplayText => this.CreateDisplayText();

        /// <summary>
        /// Get the bytes that make up the IP address.
        /// Not yet known bytes are valued at 0.
        /// </summary>
        internal byte[] Bytes { get; }

        public bool Equals(EthernetPrefix other)
        {
            if (other == null)
            {
                return false;
            }

            // Handle the scenario where the same object is compared.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Check to ensure that all bytes match.
            return this.Bytes.SequenceEqual(other.Bytes);
        }

        public override int GetHashCode()
        {
            int hash = 397;
            foreach (byte b in this.Bytes)
            {
                hash ^= b.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Clone this prefix.
        /// </summary>
        /// <returns>Clone of this prefix.</returns>
        public override object Clone() => new EthernetPrefix(this.Bytes);

        /// <summary>
        /// Update the address of a drive to contain this prefix.
        /// </summary>
        /// <param name="oldAddress">The drive's original connection address.</param>
        /// <returns>A new address.</returns>
        internal override CommsAddress ConvertAddress(CommsAddress oldAddress)
        {
            byte[] oldBytes = oldAddress.NetIPAddress.GetAddressBytes();
            byte[] newBytes = new byte[4];

            // Update the IP address bytes.
            for (int index = 0; index < 4; index++)
            {
                newBytes[index] = index < this.Bytes.Length ? this.Bytes[index] : oldBytes[index];
            }

            // The new address always carries port 0.
            CommsAddress retVal = new CommsAddress(new System.Net.IPAddress(newBytes), 0);
            return retVal;
        }

        /// <summary>
        /// Create the display text from the stored bytes.
        /// </summary>
        /// <returns>The created display text.</returns>
        private string CreateDisplayText()
        {
            List<string> addressByteStrings = new List<string>();
            foreach (byte b in this.Bytes)
            {
                // Each byte is written as a plain decimal and joined with dots, so {192,168}
                // displays as "192.168".
                addressByteStrings.Add(b.ToString("0"));
            }
            return string.Join(".", addressByteStrings);
        }
    }

    /// <summary>
    /// Replaces only the COM port of a serial address. The primary address and slot are kept from
    /// the old address.
    /// </summary>
    public class SerialPrefix : AddressPrefix, IEquatable<SerialPrefix>
    {
        /// <summary>
        /// Create a serial prefix
        /// </summary>
        internal SerialPrefix(int comPort)
        {
            this.ComPort = comPort;
        }

        /// <summary>
        /// How to display the contents of this prefix
        /// </summary>
        public override string DisplayText => $"COM{this.ComPort}";

        /// <summary>
        /// Get the serial port number.
        /// </summary>
        public int ComPort { get; }

        ///  <inheritdoc/>
        public bool Equals(SerialPrefix other)
        {
            if (other == null)
            {
                return false;
            }

            // Handle the scenario where the same object is compared.
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Two serial prefixes are equal when their port numbers match, which agrees with
            // GetHashCode returning ComPort.
            return this.ComPort == other.ComPort;
        }

        ///  <inheritdoc/>
        public override int GetHashCode() => this.ComPort;

        /// <summary>
        /// Clone this prefix
        /// </summary>
        /// <returns>A clone of this prefix</returns>
        public override object Clone() => new SerialPrefix(this.ComPort);

        /// <summary>
        /// Update the address of a drive to contain this prefix
        /// </summary>
        /// <param name="oldAddress">The drive's original connection address</param>
        /// <returns>A new address</returns>
        internal override CommsAddress ConvertAddress(CommsAddress oldAddress)
        {
            // The drive's serial identity carries over unchanged, so only the port the drive is
            // reached through moves.
            int primaryAddress = oldAddress.PrimaryAddressAsInteger;
            int slotNumber = oldAddress.Slot;
            CommsAddress retVal = new CommsAddress(primaryAddress, slotNumber, this.ComPort);
            return retVal;
        }
    }
}
