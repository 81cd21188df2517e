/*
 * A single menu-and-parameter read that can also carry a RequestAndAddress, so the internal
 * request it belongs to travels with the read. The other constructors leave InternalRequest null.
 */
using FenveZa.CommsServer.Internal;
using NLog;

namespace FenveZa.CommsServer
{
    internal class ECMPCanIdentifyReadRequest : ECMPReadRequest
    {
        public RequestAndAddress InternalRequest { get; set; }

        internal ECMPCanIdentifyReadRequest(int menu, int parameter, RequestAndAddress internalRequest)
            : base(menu, parameter)
        {
            InternalRequest = internalRequest;
        }

        internal ECMPCanIdentifyReadRequest(int menu, int parameter)
            : base(menu, parameter)
        {
        }

        internal ECMPCanIdentifyReadRequest() : base()
        {
        }
    }
}
