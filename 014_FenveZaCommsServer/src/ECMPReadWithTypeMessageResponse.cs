namespace FenveZa.CommsServer
{
    /// <summary>
    /// Decodes a read-with-type reply. Each record holds a status byte, a value, a scale byte, a
    /// unit byte and, optionally, a unit string.
    /// </summary>
    class ECMPReadWithTypeMessageResponse : ECMPMessageResponseBase
    {
        public ECMPReadWithTypeResponse Response { get; set; }

        public ECMPReadWithTypeMessageResponse()
        {
            Response = new ECMPReadWithTypeResponse(null);
        }

        public static ECMPReadWithTypeMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPReadWithTypeMessageResponse ret = new ECMPReadWithTypeMessageResponse();

            // Get the qty but don't move on in the message as the enum is read in the following statement
            int qty = Frame[From];
            // The status byte follows the count byte, and the first record starts straight after
            // the status byte.
            From++;

            // Get the overall status
            ret.Response.OverallStatus = (T_PARAMETER_ACCESS_STATUS)(sbyte)Frame[From];

            // Only continue if qty isn't zero!
            // This can happen if the whole menu does not exist -
            //  then the number of parameters returned is zero.
            if (qty != 0)
            {
                // Repeat for each individual parameter access
                for (int i = 0; i < qty; i++)
                {
                    // add the value
                    sbyte status = (sbyte)Frame[From];
                    // Each status byte is signed, so negative failure codes map onto the status
                    // enum.
                    From++;
                    ParameterValue value = ParameterValue.CreateValue(Frame, ref From);
                    ParameterValueAndStatus pvs = new ParameterValueAndStatus((T_PARAMETER_ACCESS_STATUS)status, value);

                    // Scale and unit ID are read only after the value, whose length varies and is
                    // consumed by CreateValue.
                    int scale = Frame[From];
                    From++;
                    int unitID = Frame[From];
                    From++;
                    string unit = "";
                    // A unit ID of 255 means a string follows in the frame; for any other ID, no
                    // string bytes are present and unit stays empty.
                    if (unitID == 255)
                    {
                        ByteManipulators.FromBigEndianBytesSTRING(Frame, ref From, out unit);
                    }

                    ParameterWithType pwt = new ParameterWithType(pvs, scale, unitID, unit);
                    ret.Response.ParameterValues.Add(pwt);
                }
            }

            return ret;
        }
    };
}
