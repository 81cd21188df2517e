/*
 * Holds the handle and byte count for a file read, clamping the count in its setter, and encodes
 * both as four big-endian bytes. ECMPFileReadResponse carries the status and the data returned.
 */
using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file read request to send to comms.
    /// </summary>
    public class ECMPFileReadRequest : ECMPUserRequest
    {
        private int mRequestedBytes;
        /// <summary>
        /// The setter clamps the value. A negative count becomes MaxResponseSizeDefault, a count
        /// above MaxResponseSizeUpperLimit becomes that limit, and any other value, including 0, is
        /// kept as given.
        /// </summary>
        public int RequestedBytes
        {
            get
            {
                return mRequestedBytes;
            }
            set
            {
                if (value < 0)
                {
                    // Bad request; use default read request size instead.
                    mRequestedBytes = ECMPTxRxLayer.MaxResponseSizeDefault;
                    return;
                }

                if (value > ECMPTxRxLayer.MaxResponseSizeUpperLimit)
                {
                    mRequestedBytes = ECMPTxRxLayer.MaxResponseSizeUpperLimit;
                    return;
                }

                mRequestedBytes = value;
            }
        }
        public int FileHandle { get; set; }

        public ECMPFileReadRequest()
        {
            // Assigning through the property means the default size is clamped by the same rules.
            RequestedBytes = MessageQueue.DefaultFileReadRequestedBytes;
            FileHandle = 0;
        }
        public static ECMPFileReadRequest CreateFileRead(int FileHandle, int RequestedBytes)
        {
            // The initializer also goes through the setter, so a count of -5 passed here is stored
            // as the default size.
            return new ECMPFileReadRequest()
            {
                FileHandle = FileHandle,
                RequestedBytes = RequestedBytes
            };
        }

        public byte[] ToBytes()
        {
            var SendData = new byte[4];
            int From = 0;

            ByteManipulators.ToBigEndianBytesUINT16(SendData, ref From, (UInt16)FileHandle);
            // Layout is the handle, then the count, each cast to UInt16.
            ByteManipulators.ToBigEndianBytesUINT16(SendData, ref From, (UInt16)RequestedBytes);

            return SendData;
        }
    }

    /// <summary>
    /// Class represneting a comms response to a file read request.
    /// </summary>
    public class ECMPFileReadResponse : ECMPUserResponse
    {
        public ECMPFileReadRequest Request { get; set; }
        public T_FILE_STATUS Status { get; set; }
        public byte[] BytesRead { get; set; }
        public bool OK
        {
            get
            {
                return (Status == T_FILE_STATUS.OK) || (Status == T_FILE_STATUS.OK_EOF) || (Status == T_FILE_STATUS.OK_MORE_DATA);
            }
        }

        public ECMPFileReadResponse()
        {
            Status = T_FILE_STATUS.FAIL_BLOCKED;
            // BytesRead stays null until CreateFrom assigns an array.
            BytesRead = null;
        }
    }
}
