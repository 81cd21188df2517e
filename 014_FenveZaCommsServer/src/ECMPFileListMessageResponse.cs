/*
 * Decodes a file-list reply frame starting at From. The frame holds a signed status byte, an entry
 * count and a 16-bit hash, then one type byte and one string per entry. The entries are added to
 * DirectoryEntries in frame order.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
    internal class ECMPFileListMessageResponse : ECMPMessageResponseBase
    {
        public T_FILE_STATUS Status { get; set; }

        public UInt16 Hash { get; set; }

        public List<DirectoryEntry> DirectoryEntries { get; set; }

        /// <summary>
        /// The status byte is read as signed. A wire byte of 0xFF becomes -1, and a value of 0 is
        /// also below 1, so both report not OK.
        /// </summary>
        public bool OK { get { return (sbyte)Status >= 1; } }

        public static ECMPFileListMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var response = new ECMPFileListMessageResponse();
            // Casting through sbyte turns bytes above 0x7F into negative status codes.
            response.Status = (T_FILE_STATUS)((sbyte)Frame[From++]);

            byte noOfEntries = Frame[From++];
            UInt16 hash;
            // Each read advances From, so the count and hash must be taken in this order before
            // the entries.
            ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out hash);
            response.Hash = hash;

            response.DirectoryEntries = new List<DirectoryEntry>(noOfEntries);
            // The loop counts down only to repeat noOfEntries times; entries are still appended in
            // frame order. A count of 0 gives an empty list.
            for (int entry = noOfEntries; entry > 0; entry--)
            {
                DirectoryEntryType type = (DirectoryEntryType)Frame[From++];
                string name;
                // The string reader moves From past the name, which puts it on the next entry's
                // type byte.
                ByteManipulators.FromBigEndianBytesSTRING(Frame, ref From, out name);
                DirectoryEntry dirEntry = new DirectoryEntry() { Type = type, Filename = name };
                response.DirectoryEntries.Add(dirEntry);
            }

            return response;
        }
    }
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
}
