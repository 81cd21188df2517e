/*
 * Holds the leading bytes of an IPv4 address and applies them to existing addresses.
 * ConvertAddress keeps the old address's trailing bytes, and DisplayText shows the prefix in
 * dotted form. Equality and hashing both compare the byte sequence.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Addresses
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using FenveZa.Connection;

    public class EthernetPrefix : AddressPrefix, IEquatable<EthernetPrefix>
    {
        internal EthernetPrefix(byte[] bytes)
        {
            this.Bytes = bytes;
        }

        public override string DisplayText
        {
            get
            {
                return this.CreateDisplayText();
            }
        }

        internal byte[] Bytes { get; }

        public bool Equals(EthernetPrefix other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return this.Bytes.SequenceEqual(other.Bytes);
        }

        /// <summary>
        /// Starts at 397 and XORs in each byte, so equal sequences hash alike. For bytes 192,168:
        /// 192^168 = 104, and 397^104 = 485.
        /// </summary>
        public override int GetHashCode()
        {
            const int Multiplier = 397;
            var hashCode = Multiplier;
            foreach (var value in this.Bytes)
            {
                hashCode = hashCode ^ value.GetHashCode();
            }

            return hashCode;
        }

        public override object Clone()
        {
            return new EthernetPrefix(this.Bytes);
        }

        internal override CommsAddress ConvertAddress(CommsAddress oldAddress)
        {
            var oldBytes = oldAddress.NetIPAddress.GetAddressBytes();
            var newBytes = new byte[4]; // IP address is 4-bytes long (32-bits)
            for (var i = 0; i < 4; i++)
            {
                newBytes[i] = i < this.Bytes.Length ? this.Bytes[i] : oldBytes[i];
            }

            return new CommsAddress(new IPAddress(newBytes), 0, 0);
        }

        private string CreateDisplayText()
        {
            var byteDisplays = new List<string>();
            foreach (var value in this.Bytes)
            {
                // Format "0" gives plain decimal, so bytes 192,168 display as "192.168".
                byteDisplays.Add(value.ToString("0"));
            }

            return string.Join(".", byteDisplays);
        }
    }
}
