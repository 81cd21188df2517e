/*
 * Result of a program-status request: the status read from the reply plus the request it answers.
 */
namespace FenveZa.CommsServer
{
    public class ECMPProgramStatusResponse : ECMPUserResponse
    {
        public ECMPProgramStatusRequest Request { get; internal set; }

        public ProgramStatus ProgramStatus { get; internal set; }

        public ECMPProgramStatusResponse()
        {
        }
    }
}
