using System.Collections.Generic;


namespace FenveZa.CommsServer
{
    /// <summary>
    /// Request for a plain parameter read; the wire form is the addressing scheme byte, a count
    /// byte and then each ParameterID.
    /// </summary>
    class ECMPReadMessageRequest : ECMPMessageRequestBase
    {

        /// <summary>
        /// Message structure
        ///     byte   Read addressing scheme
        ///     byte   Number parameters requested, n, may not be zero!
        ///     ParameterID[n]  values
        /// </summary>

        /// <summary>
        /// request passed to gateway from user interface
        /// </summary>
        public ECMPReadRequest Request { get; set; }

        public ECMPReadMessageRequest()
        {
            Request = new ECMPReadRequest();
        }

        /// <summary>
        /// A slot number forces slot specific addressing for this single parameter.
        /// </summary>
        public ECMPReadMessageRequest(int slot, int Menu, int Parameter)
        {
            Request = new ECMPReadRequest();
            ParameterID id = new ParameterID(slot, Menu, Parameter, T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC);
            Request.Parameters.Add(id);
        }

        /// <summary>
        /// Without a slot, the parameter uses standard addressing.
        /// </summary>
        public ECMPReadMessageRequest(int Menu, int Parameter)
        {
            Request = new ECMPReadRequest();
            ParameterID id = new ParameterID(Menu, Parameter, T_PARAMETER_ADDRESSING_SCHEME.STANDARD);
            Request.Parameters.Add(id);
        }


        /// <summary>
        /// Converts a user attribute request into a sequence of bytes to transmit
        /// over comms
        /// </summary>
        internal override byte[] ToBytes()
        {
            // Only the low byte of the count is written, so a list of more than 255 parameters
            // would be truncated on the wire.
            int paramQty = Request.Parameters.Count;
            // This getter throws if the parameters mix addressing schemes, so a mixed list fails
            // here before any bytes are built.
            T_PARAMETER_ADDRESSING_SCHEME Scheme = Request.AddressingScheme;

            // Pratically possible maximum if reading a whole menu
            byte[] response = new byte[1024];

            response[0] = (byte)Scheme;
            response[1] = (byte)paramQty;

            // Parameter IDs start after the two header bytes, and each ToBytes call advances the
            // index by its own length.
            int index = 2;

            // add each individual access info bytes
            for (int i = 0; i < paramQty; i++)
            {
                Request.Parameters[i].ToBytes(response, ref index);
            }

            // The result is trimmed to exactly the bytes written, so a request for one parameter
            // is 2 plus that ID's length, not 1024.
            byte[] buffer = new byte[index];

            for (int i = 0; i < index; i++)
            {
                buffer[i] = response[i];
            }

            return buffer;

        }




        /// <summary>
        /// Converts a sequence of bytes received over comms into
        /// an ECMPReadRequest
        /// </summary>
        internal static ECMPReadRequest UserRequestFromBytes(byte[] b, ref int from)
        {

            // The scheme and count are read in this order, matching how ToBytes writes them, and
            // 'from' is left just past the last ID.
            T_PARAMETER_ADDRESSING_SCHEME Scheme = (T_PARAMETER_ADDRESSING_SCHEME)b[from++];
            byte ParamQty = b[from++];
            // A count of zero gives an empty request with no IDs read.
            List<ParameterID> plist = new List<ParameterID>(ParamQty);

            // Extra IDs from the list
            for (int i = 0; i < ParamQty; i++)
            {
                // Populate the parameter ids from the message,
                // noting that the addressing scheme is set globally
                // in ParameterID.FromBytes
                plist.Add(ParameterID.FromBytes(b, ref from, Scheme));
            }

            return new ECMPReadRequest(plist);
        }

        /// <summary>
        /// Just returns the corresponding ESP message ID from the base class enum
        /// </summary>
        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_READ_MESSAGE_ID;
        }
    }
}
