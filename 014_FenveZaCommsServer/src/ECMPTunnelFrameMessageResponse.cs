using System;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Summary description for ECMPTunnelFrameMessageResponse.
    /// </summary>
    internal class ECMPTunnelFrameMessageResponse : ECMPMessageResponseBase
    {
        // properties
        /// <summary>
        /// true when there is more data avaliable
        /// </summary>
        public bool MoreData
        {
            get;
            protected set;
        }
        /// <summary>
        /// true if this is the first tunnel responce
        /// </summary>
        public bool StartOfFrame
        {
            get;
            protected set;
        }
        /// <summary>
        /// true if this is the last tunnel responce
        /// </summary>
        public bool EndOfFrame
        {
            get;
            protected set;
        }
        /// <summary>
        /// true if this is an error frame
        /// </summary>
        public bool Error
        {
            get;
            protected set;
        }
        /// <summary>
        /// true if tunnleation process is reested by the drive 
        /// </summary>
        public bool TargetResetting
        {
            get;
            protected set;
        }
        /// <summary>
        /// byte array of data in 
        /// </summary>
        public byte[] EmbeddedData
        {
            get;
            protected set;
        }


        /// <summary>
        /// Constructs a new tunnel frame message responce ready for population
        /// </summary>
        public ECMPTunnelFrameMessageResponse()
        {
            // init the member variables
            MoreData = false;
            StartOfFrame = false;
            EndOfFrame = false;
            Error = false;
            // A frame that declares zero bytes keeps EmbeddedData null rather than holding an
            // empty array, so callers must check for null.
            EmbeddedData = null;
        }

        /// <summary>
        /// Constructs a new response object from a received frame
        /// </summary>
        /// <param name="frame">The frame to parse</param>
        /// <param name="fromIndex">Index from where to parse</param>
        /// <returns>The newly constructed object</returns>
        public static ECMPTunnelFrameMessageResponse CreateFrom(byte[] frame,
                                                                int fromIndex)
        {
            // build the new frame object to construct
            ECMPTunnelFrameMessageResponse newTunnelMessage = new ECMPTunnelFrameMessageResponse();

            // pickup the frame status field
            byte status = frame[fromIndex];
            // populate the other member properties from this first byte
            newTunnelMessage.Error = (status & 0x80) == 0x80;
            // Bit 0 of the status byte marks start of frame, bit 1 end of frame, bit 3 a target
            // reset and bit 7 an error. For example, 0x03 is a single complete frame that is both
            // start and end.
            newTunnelMessage.StartOfFrame = (status & 0x01) == 0x01;
            newTunnelMessage.EndOfFrame = (status & 0x02) == 0x02;
            newTunnelMessage.TargetResetting = (status & 0x08) == 0x08;
            // MoreData is only ever the inverse of EndOfFrame, so a caller loops to collect
            // further tunnel responses until one arrives with bit 1 set.
            newTunnelMessage.MoreData = !newTunnelMessage.EndOfFrame;
            // if error force it to EOF with no more data
            if (newTunnelMessage.Error)
            {
                // An error response always ends the exchange, whatever its other bits say, so the
                // caller stops waiting for more data.
                newTunnelMessage.StartOfFrame = false;
                newTunnelMessage.EndOfFrame = true;
                newTunnelMessage.MoreData = false;
            }
            // step past the byte we have just dealt with
            fromIndex++;

            // pick up the number of bytes of embedded data
            UInt16 numBytes;
	        // This reads a two byte big endian length and moves fromIndex past it, so the copy
	        // below starts at the first embedded byte.
	        ByteManipulators.FromBigEndianBytesUINT16(frame, ref fromIndex, out numBytes);


            // a frame that cannot hold the declared embedded data is treated as an error frame
            if (numBytes > frame.Length - fromIndex)
            {
                // A declared length longer than the bytes left in the frame is reported as an
                // error frame and ends the exchange, rather than reading past the end of the
                // buffer.
                newTunnelMessage.Error = true;
                newTunnelMessage.StartOfFrame = false;
                newTunnelMessage.EndOfFrame = true;
                newTunnelMessage.MoreData = false;
                return newTunnelMessage;
            }

            // if we have some bytes
            if (numBytes != 0)
            {
                // allocate space to contain them
                newTunnelMessage.EmbeddedData = new byte[numBytes];
                // iterate over the buffer
                for (int currentByteNo = 0; currentByteNo < numBytes; currentByteNo++)
                {
                    // pick up the next byte
                    newTunnelMessage.EmbeddedData[currentByteNo] = frame[fromIndex];
                    // step past it
                    fromIndex++;
                }
            }

            // return the new object to the caller
            return newTunnelMessage;
        }
    }
}
