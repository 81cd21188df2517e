/*
 * Queue request carrying a protocol and a window handle; all four base constructor arguments are
 * null.
 */
namespace FenveZa.CommsServer
{
    internal class StartMessage : MessageQueueRequest
    {
        public Protocol Protocol { get; set; }
        public int Handle { get; set; }

        public StartMessage(Protocol TheProtocol, int WinHandle) : base(null ,null, null, null)
        {
            Protocol = TheProtocol;
            Handle = WinHandle;
        }
    }
}
