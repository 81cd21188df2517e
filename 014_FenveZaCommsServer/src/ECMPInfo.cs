using System;

namespace FenveZa.CommsServer
{
    #region Message request
    /// <summary>
    /// ECMP Info request message
    /// </summary>
    class ECMPInfoMessageRequest : ECMPMessageRequestBase
    {
        /// <summary>
        /// No payload.
        /// </summary>
        public ECMPInfoMessageRequest()
        {
        }

        /// <summary>
        /// Convert to a valid ECMP frame.
        /// </summary>
        /// <returns>Zero length byte array.</returns>
        internal override byte[] ToBytes()
        {
            // Info carries no payload, so the frame body is empty.
            return new byte[] { };
        }

        /// <summary>
        /// Package Message ID
        /// </summary>
        /// <returns>REQ_INFO_MESSAGE_ID</returns>
        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_INFO_MESSAGE_ID;
        }
    }
    #endregion
    #region Message Response
    #region ECMPInfoMessageResponse
    /// <summary>
    /// Parsed form of an info response, holding adapter buffer and timing limits.
    /// </summary>
    class ECMPInfoMessageResponse : ECMPMessageResponseBase
    {
        /// <summary>
        /// Constuct a default, empty Info response.
        /// </summary>
        public ECMPInfoMessageResponse()
        {
            // Info holds a response with a null request, because nothing in the frame links it
            // back to one.
            Info = new ECMPInfoResponse(null);
        }

        /// <summary>
        /// Info response data.
        /// </summary>
        public ECMPInfoResponse Info
        {
            get;
            set;
        }

        /// <summary>
        /// Create a response object from the raw frame data.
        /// </summary>
        /// <param name="Frame">The ECMP frame bytes</param>
        /// <param name="From">Byte start index</param>
        /// <param name="Length">Byte count</param>
        /// <returns>An InfoMessageResponse object, null if Length less than 6.</returns>
        public static ECMPInfoMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            // The payload is three big-endian 16-bit values; anything shorter than 6 bytes returns
            // null, and extra bytes are ignored.
            if (Length >= 6)
            {
                // Each value is high byte times 256 plus low byte, so bytes 0x01 0xF4 give 500,
                // and every field ranges from 0 to 65535.
                return new ECMPInfoMessageResponse()
                {
                    Info =
                        {
                            BufferSizeBytes = (256 * Frame[From]) + Frame[From + 1],
                            MaxResponseTimeMs =  (256 * Frame[From + 2]) + Frame[From + 3],
                            MaxHandlePeriods =  (256 * Frame[From + 4]) + Frame[From + 5]
                        }
                };
            }
            return null;
        }
    }
    #endregion
    #endregion

    #region User Request
    #region ECMPInfoRequest
    /// <summary>
    /// User request to get general data from the ECMP protocol adapter
    /// </summary>
    public class ECMPInfoRequest : ECMPUserRequest
    {
        /// <summary>
        /// Construct with no properties
        /// </summary>
        public ECMPInfoRequest()
        {
        }
    }
    #endregion
    #region ECMPInfoResponse
    /// <summary>
    /// Info response data object.
    /// </summary>
    public class ECMPInfoResponse : ECMPUserResponse
    {
        /// <summary>
        /// Construct with a given request.
        /// </summary>
        /// <param name="TheRequest">The ECMP Info request.</param>
        public  ECMPInfoResponse(ECMPInfoRequest TheRequest)
        {
            Request = TheRequest;
        }
        #region Public properties
        /// <summary>
        /// The original Info request.
        /// </summary>
        public ECMPInfoRequest Request
        { 
            get; 
            set; 
        }

        /// <summary>
        /// The ECMP buffer size in bytes.
        /// </summary>
        public int BufferSizeBytes
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum guaranteed response time in milliseconds.
        /// </summary>
        public int MaxResponseTimeMs 
        { 
            get;
            set;
        }

        /// <summary>
        /// Maximum no of lost frames before off-line detection.
        /// </summary>
        public int MaxHandlePeriods 
        { 
            get; 
            set; 
        }
        #endregion
    }
    #endregion
    #endregion
}
