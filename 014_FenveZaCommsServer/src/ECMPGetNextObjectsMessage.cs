/*
 * Builds get-next-objects requests for a given parameter ID and parses the reply that names the
 * next parameter. The request is an addressing-scheme byte, the ID bytes written by
 * ParameterID.ToBytes, and a trailing byte of 1. The reply is an addressing scheme, a more-data
 * flag and an overall status; when the flag is non-zero, a parameter ID follows, parsed with that
 * scheme. The two CreateMessage overloads differ only in whether the ID carries a slot.
 */
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a get next objects request to comms.
    /// </summary>
    internal class ECMPGetNextObjectsMessageRequest : ECMPMessageRequestBase
    {
        public ECMPGetNextObjectsRequest Request { get; set; }

        public ECMPGetNextObjectsMessageRequest()
        {
            Request = new ECMPGetNextObjectsRequest();
        }

        public static ECMPGetNextObjectsMessageRequest CreateMessage(int TheMenu, int TheParameter)
        {
            // The nested initializer sets ParameterID on the Request already created by the
            // constructor instead of replacing the request.
            return new ECMPGetNextObjectsMessageRequest()
            {
                Request = { ParameterID = new ParameterID(TheMenu, TheParameter) }
            };
        }
        public static ECMPGetNextObjectsMessageRequest CreateMessage(int slot, int TheMenu, int TheParameter)
        {
            return new ECMPGetNextObjectsMessageRequest()
            {
                Request = { ParameterID = new ParameterID(slot, TheMenu, TheParameter) }
            };
        }

        internal override byte[] ToBytes()
        {
            // The 2 covers the leading scheme byte and the trailing byte. NumberOfTxBytes sizes
            // the ID, so after ToBytes From lands on the last index.
            byte[] MessageBytes = new byte[2 + Request.ParameterID.NumberOfTxBytes];
            MessageBytes[0] = (byte)Request.ParameterID.AddressingScheme;
            int From = 1;
            Request.ParameterID.ToBytes(MessageBytes, ref From);
            // The trailing byte is always 1.
            MessageBytes[From] = 1;
            return MessageBytes;
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_GET_NEXT_OBJECTS_MESSAGE_ID;
        }
    }

    /// <summary>
    /// Class represneting a response from comms to a get next objects request.
    /// </summary>
    internal class ECMPGetNextObjectsMessageResponse : ECMPMessageResponseBase
    {
        public ECMPGetNextObjectsResponse Response { get; set; }

        public ECMPGetNextObjectsMessageResponse()
        {
            // Starts with ValueReturned false, an ID of (0,0) and no linked request.
            Response = new ECMPGetNextObjectsResponse(null);
        }
        public static ECMPGetNextObjectsMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPGetNextObjectsMessageResponse Result = new ECMPGetNextObjectsMessageResponse();

            // The scheme is read first because it determines how the parameter ID later in the
            // frame is decoded.
            T_PARAMETER_ADDRESSING_SCHEME TheAddressingScheme = (T_PARAMETER_ADDRESSING_SCHEME)(sbyte)Frame[From]; From++;
            // Any non-zero flag counts as more data.
            byte MoreData = Frame[From]; From++;
            // The status is read and From advanced, so the parameter ID parse starts at the
            // following byte.
            Result.Response.OverallStatus = (T_PARAMETER_ACCESS_STATUS)(sbyte)Frame[From]; From++;

            // With the flag at zero, no ID is read and ParameterID stays (0,0), so callers must
            // check ValueReturned rather than the ID.
            if (MoreData != 0)
            {
                Result.Response.ValueReturned = true;
                ParameterID ThisParam = ParameterID.FromBytes(Frame, ref From, TheAddressingScheme);
                Result.Response.ParameterID = ThisParam;
            }
            else
            {
                Result.Response.ValueReturned = false;
            }

            return Result;
        }
    }

    /// <summary>
    /// Class representing a get next objects request to comms.
    /// </summary>
    public class ECMPGetNextObjectsRequest : ECMPUserRequest
    {
        public ParameterID ParameterID { get; set; }

        public ECMPGetNextObjectsRequest()
        {
            // The default ID is menu 0, parameter 0.
            this.ParameterID = new ParameterID(0, 0);
        }
        public ECMPGetNextObjectsRequest(ParameterID TheParameter)
        {
            this.ParameterID = TheParameter;
        }
    }

    /// <summary>
    /// Class representing a get next objects response from comms.
    /// </summary>
    public class ECMPGetNextObjectsResponse : ECMPUserResponse
    {
        public ECMPGetNextObjectsRequest Request { get; set; }
        public bool ValueReturned { get; set; }
        public ParameterID ParameterID { get; set; }
        /// <summary>
        /// The internal setter lets only this assembly, as CreateFrom does, assign the status.
        /// </summary>
        public T_PARAMETER_ACCESS_STATUS OverallStatus { get; internal set; }

        public ECMPGetNextObjectsResponse(ECMPGetNextObjectsRequest TheRequest)
        {
            this.Request = TheRequest;
            this.ValueReturned = false;
            this.ParameterID = new ParameterID(0, 0);
        }
    }
}
