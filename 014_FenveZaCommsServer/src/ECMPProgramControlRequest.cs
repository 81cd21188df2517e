/*
 * Describes a program-control command as three bytes: target, control code and sub-command.
 * ToBytes and FromBytes use the same order, so each can read what the other writes.
 */
namespace FenveZa.CommsServer
{
    public class ECMPProgramControlRequest : ECMPUserRequest
    {
        public byte Target { get; set; }

        public ProgramControl ProgramControl { get; set; }

        public byte SubCommand { get; set; }

        /// <summary>
        /// Target and SubCommand default to 0; ProgramControl keeps its enum default until set.
        /// </summary>
        public ECMPProgramControlRequest()
        {
            Target = 0;
            SubCommand = 0;
        }

        public ECMPProgramControlRequest(ProgramControl control)
            : this()
        {
            ProgramControl = control;
        }

        internal byte[] ToBytes()
        {
            // Example: target 0, control value 2 and sub-command 0 give [0, 2, 0].
            return new byte[] { Target, (byte)ProgramControl, SubCommand };
        }

        /// <summary>
        /// Reads three bytes at from and leaves from just after them. The caller must ensure that
        /// three bytes remain.
        /// </summary>
        internal static ECMPProgramControlRequest FromBytes(byte[] b, ref int from)
        {
            ECMPProgramControlRequest ret = new ECMPProgramControlRequest();
            ret.Target = b[from++];
            ret.ProgramControl = (ProgramControl)b[from++];
            ret.SubCommand = b[from++];
            return ret;
        }
    }
}
