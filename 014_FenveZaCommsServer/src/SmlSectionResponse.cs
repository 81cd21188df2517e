using System.Collections.Generic;
using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Response to a section of an SML message.
    /// </summary>
    /// <remarks>
    /// This is also the user response, as it contains the user response within it and can be used where a
    /// ECMPUserResponse is expected.
    /// </remarks>
    public sealed class SmlSectionResponse: ECMPUserResponse
    {
        /// <summary>
        /// Responses to requests for this section.
        /// </summary>
        public List<ECMPUserResponse> Responses { get; private set; }

        /// <summary>
        /// The responses were received by issuing the requests listed here.
        /// </summary>
        /// <remarks>
        /// The request / response relationship is ordered.  Where a response can't be associated with a request,
        /// the request can safely be assumed to have failed (i.e. the response is a failed status or not received).
        /// In individual access levels, non existing or read-only / write-only registers can all fall
        /// into this category.
        /// </remarks>
        internal List<KeyValuePair<CommsAddress, ECMPUserRequest>> Requests = new List<KeyValuePair<CommsAddress, ECMPUserRequest>>();

        /// <summary>
        /// True only if all requests have a response.
        /// </summary>
        public bool FullyProcessed { get
            {
                // This is true only when every request got a non-null response; a section with no
                // requests and no responses also counts as fully processed.
                return Responses.Count == Requests.Count;
            }
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        internal SmlSectionResponse()
        {
            Responses = new List<ECMPUserResponse>();
        }

        static internal SmlSectionResponse FromBytes(ECMPTxRxLayer ecmpEngine, byte[] data, uint offset, SmlSection requestSection)
        {
            // A null engine or null data is a programming error and throws, while bad data only
            // returns null.
            if ((ecmpEngine == null) || (data == null)) throw new System.ArgumentNullException();

            //
            // At least 2 bytes are required to read the number of requests at the start of the block.
            //
            if (offset > data.Length - 2) return null;

            int i = (int)offset;

            ushort reqCount;
            ByteManipulators.FromBigEndianBytesUINT16(data, ref i, out reqCount);

            var resp = new SmlSectionResponse();

            if (requestSection != null)
            {
                resp.Requests = requestSection.RequestList;
            }

            for (int r = 0; r < reqCount; ++r)
            {
                //
                // Each message header is stored in 6 bytes.
                //
                if (i + 6 > data.Length) return null;

                ushort msgId;
                ushort reserved;
                ushort responseLength;

                ByteManipulators.FromBigEndianBytesUINT16(data, ref i, out msgId);
                ByteManipulators.FromBigEndianBytesUINT16(data, ref i, out reserved);
                ByteManipulators.FromBigEndianBytesUINT16(data, ref i, out responseLength);

                if (responseLength > data.Length - i) return null;

                // The high byte is the response index; the low byte must equal the index XOR 0x55,
                // the same pairing as the request header.
                int responseIndex = (msgId >> 8) & 0xFF;

                if ((msgId & 0xFF) != (responseIndex ^ 0x55))
                {
                    // Verification failed.
                    return null;
                }

                EcmpFrameResponseStatus protocolError;
                int payloadOffset, payloadLength;
                HeaderOptions headerOptions;

                int lastResponseEnd = i;

                // A non-zero reserved field skips decoding for that entry.
                if (reserved != 0)
                {
                    // Nothing else to do if this response was reserved for some internal use.
                }
                else if ((protocolError =
                    ecmpEngine.ParseECMPHeader(data, responseLength, ref i, out payloadOffset, out payloadLength,
                        out headerOptions)) == EcmpFrameResponseStatus.Ok)
                {
                    ECMPMessageResponseBase response = ECMPMessageResponseBase.ConstructMessageFrom(data, i,
                        responseLength - (i - lastResponseEnd),
                        payloadOffset, headerOptions);

                    // A response that cannot be built stops the section but keeps the responses
                    // already decoded.
                    if (response == null)
                    {
                        // Abandon the remaining responses.
                        break;
                    }

                    response.TimeStamp = System.DateTime.Now;

                    // Get the request for this response, if available: requests are matched by the
                    // response index decoded from the header.
                    ECMPUserRequest matchingRequest = null;
                    if (responseIndex < resp.Requests.Count)
                    {
                        matchingRequest = resp.Requests[responseIndex].Value;
                    }

                    ECMPUserResponse results;
                    T_RESPONSE_STATUS status;
                    MessageQueue.HandleResponse(response, matchingRequest, out results, out status);
                    if (results != null)
                    {
                        resp.Responses.Add(results);
                    }
                }

                // Skip to the end of this response
                i = lastResponseEnd + responseLength;
            }

            return resp;
        }
    }
}
