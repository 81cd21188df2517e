/*
 * Parses a program-status reply. The reply is the single byte at from, read as a ProgramStatus.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPProgramStatusMessageResponse : ECMPMessageResponseBase
    {
        public ECMPProgramStatusResponse Response { get; internal set; }

        public ECMPProgramStatusMessageResponse()
        {
            Response = new ECMPProgramStatusResponse();
        }

        public static ECMPProgramStatusMessageResponse CreateFrom(byte[] data, int from)
        {
            ECMPProgramStatusMessageResponse response = new ECMPProgramStatusMessageResponse();
            // Unlike the program-control reply, this byte is cast directly with no sign
            // conversion.
            response.Response.ProgramStatus = (ProgramStatus)data[from];
            return response;
        }
    }
}
