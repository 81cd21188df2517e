/*
 * Result of a program-control request: the response code plus the request that produced it.
 */
namespace FenveZa.CommsServer
{
    public class ECMPProgramControlResponse : ECMPUserResponse
    {
        public ECMPProgramControlRequest Request { get; internal set; }

        public ProgramControlResponse Response { get; internal set; }

        public ECMPProgramControlResponse()
        {
            // Error is reported until a parsed value is assigned.
            Response = ProgramControlResponse.Error;
        }
    }
}
