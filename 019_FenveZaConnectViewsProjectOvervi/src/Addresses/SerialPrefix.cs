/*
 * Represents a COM port as an address prefix. DisplayText shows "COM" plus the number, and
 * equality and hashing use the port number. ConvertAddress moves an existing address onto that
 * port.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Addresses
{
    using System;
    using FenveZa.Connection;

    public class SerialPrefix : AddressPrefix, IEquatable<SerialPrefix>
    {
        internal SerialPrefix(int comPort)
        {
            this.ComPort = comPort;
        }

        public override string DisplayText
        {
            get
            {
                return $"COM{this.ComPort}";
            }
        }

        public int ComPort { get; }

        public bool Equals(SerialPrefix other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return this.ComPort == other.ComPort;
        }

        public override int GetHashCode()
        {
            return this.ComPort;
        }

        public override object Clone()
        {
            return new SerialPrefix(this.ComPort);
        }

        /// <summary>
        /// Keeps the old address's primary integer and slot and replaces only the port. For
        /// example, COM3 applied to node 5, slot 2 gives (5, 2, 3).
        /// </summary>
        internal override CommsAddress ConvertAddress(CommsAddress oldAddress)
        {
            var devNode = oldAddress.PrimaryAddressAsInteger;
            var slot = oldAddress.Slot;
            return new CommsAddress((int)devNode, slot, this.ComPort);
        }
    }
}
