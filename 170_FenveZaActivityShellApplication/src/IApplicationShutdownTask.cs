using FenveZa.Core.OEM;
using FenveZa.ActivityShell.Application.Systems;

namespace FenveZa.ActivityShell.Application
{
    /// <summary>
    /// Shut down task that should be completed before the application closes.
    /// </summary>
    /// <remarks>
    /// Any class that wishes to be executed before the application window is closed should export 
    /// itself via MEF under the <see cref="IApplicationShutdownTask"/> type contract.
    /// </remarks>
    public interface IApplicationShutdownTask
    {
        /// <summary>
        /// Method giving application a chance to respond before being shut down, i.e. save settings.
        /// </summary>
        bool ExecuteApplicationShutdownTask();
    }
}
