/*
 * Exported via MEF as a shutdown task that disposes the static device provider and always reports
 * success.
 */
using System.ComponentModel.Composition;

using FenveZa.ActivityShell.Application;
using FenveZa.DeviceSupport;

namespace FenveZa.Services.Database.MarvinDeviceData
{
    /// <summary>
    /// Disposes the device provider on shutdown
    /// </summary>
    [Export(typeof(IApplicationShutdownTask))]
    internal class DatabaseShutdownTask : IApplicationShutdownTask
    {
        /// <inheritdoc />
        public bool ExecuteApplicationShutdownTask()
        {
            // The null-conditional call skips disposal when no provider was ever built.
            DeviceSupportProvider.DeviceProvider?.Dispose();
            return true;
        }
    }
}
