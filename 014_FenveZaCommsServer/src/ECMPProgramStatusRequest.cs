/*
 * Describes a program-status query. It is one target byte, which defaults to 0.
 */
namespace FenveZa.CommsServer
{
    public class ECMPProgramStatusRequest : ECMPUserRequest
    {
        public byte Target { get; set; }

        public ECMPProgramStatusRequest()
        {
            Target = 0;
        }

        public ECMPProgramStatusRequest(byte target)
        {
            Target = target;
        }

        internal byte[] ToBytes()
        {
            return new byte[] { Target };
        }

        /// <summary>
        /// Consumes one byte and advances from past it, mirroring ToBytes.
        /// </summary>
        internal static ECMPProgramStatusRequest FromBytes(byte[] b, ref int from)
        {
            return new ECMPProgramStatusRequest(b[from++]);
        }
    }
}
