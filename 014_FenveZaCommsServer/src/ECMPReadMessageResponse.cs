using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Decodes a read reply into an ECMPReadResponse whose Request is left null for the caller to
    /// match.
    /// </summary>
    class ECMPReadMessageResponse : ECMPMessageResponseBase
    {
        public ECMPReadResponse Response { get; set; }

        public ECMPReadMessageResponse()
        {
            Response = new ECMPReadResponse(null);
        }

        public static ECMPReadMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPReadMessageResponse ret = new ECMPReadMessageResponse();
            List<ParameterValueAndStatus> vals = new List<ParameterValueAndStatus>();

            // Get the qty but don't move on in the message as the enum is read in the following statement
            int qty = Frame[From];
            // The status byte follows the count byte, and the value records start straight after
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
                    ParameterValueAndStatus pvs = ParameterValueAndStatus.CreateValueAndStatus(Frame, ref From);
                    vals.Add(pvs);
                }

                // When qty is zero the list keeps its constructor default, an empty list and never
                // null.
                ret.Response.ParameterValues = vals;
            }

            return ret;
        }


    };
}
