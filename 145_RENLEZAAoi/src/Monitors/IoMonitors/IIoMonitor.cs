/*
 * Registers an I/O parameter model with the monitor.
 */
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Monitors.IoMonitors
{
    public interface IIoMonitor
    {
        void Register(IIoParameterModel ioParameterModel);
    }
}
