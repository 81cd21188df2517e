/*
 * Contract for registering I/O parameter models with a monitor.
 */
using FenveZa.GuidedSetup.Shared.Models.Io;

namespace FenveZa.GuidedSetup.Shared.Monitors.IoMonitors
{
    public interface IIoMonitor
    {
        void Register(IIoParameterModel ioParameterModel);
    }
}
