/*
 * Parses a program-control reply. The reply is a single signed byte at from, converted to a
 * ProgramControlResponse.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPProgramControlMessageResponse : ECMPMessageResponseBase
    {
        public ECMPProgramControlResponse Response { get; internal set; }

        public ECMPProgramControlMessageResponse()
        {
            // Starts from the response's default of Error, which is replaced only when CreateFrom
            // parses a byte.
            Response = new ECMPProgramControlResponse();
        }

        public static ECMPProgramControlMessageResponse CreateFrom(byte[] data, int from)
        {
            ECMPProgramControlMessageResponse response = new ECMPProgramControlMessageResponse();
            // Read as sbyte, so byte values above 0x7F become negative response codes.
            response.Response.Response = (ProgramControlResponse)((sbyte)data[from]);
            return response;
        }
    }
}
