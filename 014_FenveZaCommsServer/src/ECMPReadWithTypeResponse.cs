using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Response  to an ECMPReadWithTypeRequest.
    /// One of these will be returned for each item requested in the
    /// associated ECMPReadWithTypeRequest.
    /// </summary>
    public class ECMPReadWithTypeResponse : ECMPUserResponse
    {
        /// <summary>
        /// The original request, returned so that the calling object can
        /// match the response if it has multiple requests outstanding
        /// </summary>
        public ECMPReadWithTypeRequest Request { get; internal set; }

        /// <summary>
        /// List of parameter values returned, if any - items that failed 
        /// will be missing from the list
        /// </summary>
        public List<ParameterWithType> ParameterValues { get; internal set; }

        /// <summary>
        /// Overall status of the request - e.g. message timed out
        /// </summary>
        public T_PARAMETER_ACCESS_STATUS OverallStatus { get; internal set; }


        /// <summary>
        /// ParameterValues starts empty, so a reply with no values still gives an iterable list.
        /// </summary>
        public ECMPReadWithTypeResponse(ECMPReadWithTypeRequest TheRequest)
        {
            Request = TheRequest;
            ParameterValues = new List<ParameterWithType>();
        }
    };
}
