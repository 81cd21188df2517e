/*
 * Defines the request and reply for asking a device which recorder rates it supports and how many
 * parameters each rate can record. The request carries no data: its message encodes to an empty
 * payload, and decoding one just returns a new request. CreateFrom parses a reply frame made of a
 * count byte followed by one rate byte and one maximum-count byte per capability. It stops early
 * when the frame runs out.
 */
using FenveZa.CommsServer.Internal;
using NLog;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPRecorderCapabilitiesRequest : ECMPUserRequest
    {
    }

    public class ECMPRecorderCapabilitiesResponse : ECMPUserResponse
    {
        public ECMPRecorderCapabilitiesRequest Request { get; internal set; }
        /// <summary>
        /// Starts empty and is filled by ECMPRecorderCapabilitiesMessageResponse.CreateFrom, one
        /// entry per rate-and-count byte pair in the frame.
        /// </summary>
        public List<T_RECORDER_RATE_CAPABILITY> Capabilities { get; internal set; }

        public ECMPRecorderCapabilitiesResponse(ECMPRecorderCapabilitiesRequest TheRequest)
            : base()
        {
            Request = TheRequest;
            Capabilities = new List<T_RECORDER_RATE_CAPABILITY>();
        }

        public struct T_RECORDER_RATE_CAPABILITY
        {
            public int MaxNumParameters;
            public ParameterRecorderDefinition.T_RATE Rate;
        }
    }

    internal class ECMPRecorderCapabilitiesMessageRequest : ECMPMessageRequestBase
    {
        public ECMPRecorderCapabilitiesRequest Request { get; set; }

        public ECMPRecorderCapabilitiesMessageRequest()
            : base()
        {
            Request = new ECMPRecorderCapabilitiesRequest();
        }

        public ECMPRecorderCapabilitiesMessageRequest(ECMPRecorderCapabilitiesRequest TheRequest)
        {
            Request = TheRequest;
        }

        internal override byte[] ToBytes()
        {
            byte[] b = new byte[0];

            return b;
        }

        internal static ECMPRecorderCapabilitiesRequest UserRequestFromBytes
            (
                byte[] b,
                ref int From
            )
        {
            ECMPRecorderCapabilitiesRequest Request = new ECMPRecorderCapabilitiesRequest();

            return Request;
        }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_RECORDER_CAPABILITIES_MESSAGE_ID;
        }

        public override string ToString()
        {
            return "RecorderCapabilities ";
        }
    }

    internal class ECMPRecorderCapabilitiesMessageResponse : ECMPMessageResponseBase
    {
        public ECMPRecorderCapabilitiesResponse Response { get; set; }

        public ECMPRecorderCapabilitiesMessageResponse()
            : base()
        {
            // No originating request is known while parsing, so Request is left null.
            Response = new ECMPRecorderCapabilitiesResponse(null);
        }

        public static ECMPRecorderCapabilitiesMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPRecorderCapabilitiesMessageResponse MessageResponse = new ECMPRecorderCapabilitiesMessageResponse();

            // End is clamped to the frame length so reads stay inside the buffer. For example,
            // From 10 and Length 8 on a 15-byte frame give End 15.
            int End = From + Length;
            if (End > Frame.Length)
            {
                End = Frame.Length;
            }

            // An empty window returns a response with no capabilities instead of reading the count
            // byte.
            if (From >= End)
            {
                return MessageResponse;
            }

            int NumberOfCapabilities = Frame[From++];

            for (int CapabilityCount = 0; CapabilityCount < NumberOfCapabilities; CapabilityCount++)
            {
                // Each capability needs two bytes. A count of 3 followed by only 4 bytes keeps the
                // first two entries and drops the third.
                if (From + 2 > End)
                {
                    break;
                }

                ParameterRecorderDefinition.T_RATE Rate = (ParameterRecorderDefinition.T_RATE)Frame[From++];
                int MaxNumParameters = Frame[From++];

                ECMPRecorderCapabilitiesResponse.T_RECORDER_RATE_CAPABILITY RecorderRateCapability;
                RecorderRateCapability = new ECMPRecorderCapabilitiesResponse.T_RECORDER_RATE_CAPABILITY();

                RecorderRateCapability.Rate = Rate;
                RecorderRateCapability.MaxNumParameters = MaxNumParameters;

                MessageResponse.Response.Capabilities.Add(RecorderRateCapability);
            }

            return MessageResponse;
        }
    }
}
