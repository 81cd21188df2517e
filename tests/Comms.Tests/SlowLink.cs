using FenveZa.CommsServer;
using FenveZa.Connection;

namespace Comms.Tests
{
    /// <summary>
    /// A real drive answers well within the comms' default timeouts (500 ms a request); on a loaded two-core machine
    /// the first exchanges of a test process (connect, JIT) can take longer, so the drive stand-in's tests give the
    /// comms the timeouts of a slow link.
    /// </summary>
    internal static class SlowLink
    {
        internal static void Timeouts()
        {
            CommunicationsTimeouts.DefaultTimeouts.DefaultTimeout = CommunicationsTimeouts.DefaultTimeouts.IdentifyTimeout = 5000;
            CommunicationsTimeouts.DefaultTimeouts.FileReadTimeout = CommunicationsTimeouts.DefaultTimeouts.FileWriteTimeout = CommunicationsTimeouts.DefaultTimeouts.FileCloseTimeout = 5000;
            SynchronousCommunications.SetTimeouts(new CommunicationsTimeouts());
        }
    }
}
