using System.Collections.Generic;


namespace FenveZa.CommsServer
{
    /// <summary>
    /// Request for a read with type and units; its wire form is the same as a plain read, only the
    /// message ID differs.
    /// </summary>
    class ECMPReadWithTypeMessageRequest : ECMPMessageRequestBase
    {
        /// <summary>
        /// Message structure
        ///     byte   Read addressing scheme
        ///     byte   Number parameters requested, n, may not be zero!
        ///     ParameterID[n]  values
        /// </summary>

        /// <summary>
        /// Request passed to gateway from user interface
        /// </summary>
        public ECMPReadWithTypeRequest Request { get; set; }

        public ECMPReadWithTypeMessageRequest()
        {
            Request = new ECMPReadWithTypeRequest();
        }

        public ECMPReadWithTypeMessageRequest(int Menu, int Parameter)
        {
            Request = new ECMPReadWithTypeRequest();
            // Uses the two-argument ParameterID constructor, so the addressing scheme is whatever
            // that constructor picks.
            ParameterID id = new ParameterID(Menu, Parameter);
            Request.Parameters.Add(id);
        }

        public ECMPReadWithTypeMessageRequest(int slot, int Menu, int Parameter)
        {
            Request = new ECMPReadWithTypeRequest();
            ParameterID id = new ParameterID(slot, Menu, Parameter);
            Request.Parameters.Add(id);
        }


        /// <summary>
        /// Converts a user attribute request into a sequence of
        /// bytes to transmit over comms
        /// </summary>
        internal override byte[] ToBytes()
        {
            int paramQty = Request.Parameters.Count;
            T_PARAMETER_ADDRESSING_SCHEME Scheme = Request.AddressingScheme;

            // Pratically possible maximum if reading a whole menu
            byte[] response = new byte[1024];

            response[0] = (byte)Scheme;
            // The count is cast to a byte, so only counts up to 255 are encoded correctly.
            response[1] = (byte)paramQty;

            int index = 2;

            // add each individual access info bytes
            for (int i = 0; i < paramQty; i++)
            {
                Request.Parameters[i].ToBytes(response, ref index);
            }

            // Copies only the bytes used out of the 1024-byte working buffer.
            byte[] buffer = new byte[index];

            for (int i = 0; i < index; i++)
            {
                buffer[i] = response[i];
            }

            return buffer;
        }

        /// <summary>
        /// Converts a sequence of bytes received over comms into
        /// an ECMPReadWithTypeRequest
        /// </summary>
        internal static ECMPReadWithTypeRequest UserRequestFromBytes(byte[] b, ref int from)
        {
            // Reads the fields in the same order that ToBytes writes them.
            T_PARAMETER_ADDRESSING_SCHEME Scheme = (T_PARAMETER_ADDRESSING_SCHEME)b[from++];
            byte ParamQty = b[from++];
            List<ParameterID> plist = new List<ParameterID>(ParamQty);

            // Extra IDs from the list
            for (int i = 0; i < ParamQty; i++)
            {
                // Populate the parameter ids from the message,
                // noting that the addressing scheme is set globally
                // in ParameterID.FromBytes
                plist.Add(ParameterID.FromBytes(b, ref from, Scheme));
            }

            return new ECMPReadWithTypeRequest(plist);
        }

        /// <summary>
        /// Just returns the corresponding ESP message ID from the base class enum
        /// </summary>
        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_READ_WITH_TYPE_MESSAGE_ID;
        }

        public override string ToString()
        {
            // Lists each parameter as menu.parameter followed by a comma; the slot is left out, so
            // IDs differing only by slot look the same.
            string s = "RReq: ";

            for (int i = 0; i < Request.Parameters.Count; i++)
            {
                s += Request.Parameters[i].Menu.ToString() + ".";
                s += Request.Parameters[i].Parameter.ToString() + ",";
            }

            return s;
        }
    }
}
