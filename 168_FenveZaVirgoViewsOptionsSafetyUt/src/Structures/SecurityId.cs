/*
 * Holds a 16-byte identifier in a marshallable struct, compares ids by byte content and renders
 * one as lowercase hex grouped 8-4-4-4-12.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FenveZa.Common.Utils.General;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    public struct SecurityId : IEquatable<SecurityId>
    {
        public const int ByteCount = 16;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = ByteCount)]
        private byte[] _bytes;
        
        /// <summary>
        /// Rejects null and any length but 16, then keeps the caller's array itself rather than a
        /// copy, so later writes to that array change this id.
        /// </summary>
        public SecurityId(byte[] bytes)
        {
            Requires.NotNull(bytes, "bytes");
            if (bytes.Length != ByteCount)
            {
                throw new ArgumentException(string.Format("Byte array length is {0} but should be {1}", bytes.Length, ByteCount), "bytes");
            }
            this._bytes = bytes;
        }

        public byte[] Bytes
        {
            get
            {
                // A default struct has a null array, so the getter creates 16 zero bytes on first
                // use; an array of another length is cut or zero-padded to 16.
                if(this._bytes == null)
                {
                    this._bytes = new byte[ByteCount];
                }
                else if (this._bytes.Length != ByteCount)
                {
                    Array.Resize(ref this._bytes, ByteCount);
                }
                return this._bytes;
            }
        }

        /// <summary>
        /// True when every byte is zero, which includes a default instance.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (byte value in this.Bytes)
            {
                if (value > 0)
                {
                    return false;
                }
            }
            return true;
        }

        public bool Equals(SecurityId other)
        {
            return this.Bytes.SequenceEqual(other.Bytes);
        }


        public override string ToString()
        {
            // For bytes 00 to 0F in order this gives 00010203-0405-0607-0809-0a0b0c0d0e0f, with
            // the groups following array order.
            string asHex = BitConverter.ToString(this.Bytes).Replace("-", string.Empty).ToLower();
            List<string> formatted = new List<string>();
            formatted.Add(asHex.Substring(0, 8));
            formatted.Add(asHex.Substring(8, 4));
            formatted.Add(asHex.Substring(12, 4));
            formatted.Add(asHex.Substring(16, 4));
            formatted.Add(asHex.Substring(20, 12));
            return string.Join("-", formatted);
        }
    }
}
