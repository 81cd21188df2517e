/*
 * Exported via MEF as a startup task that builds the shared device provider in the background; the
 * ready hook does nothing.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using FenveZa.ActivityShell.Application;
using FenveZa.DeviceSupport;
using NLog;
namespace FenveZa.Services.Database.MarvinDeviceData
{
    /// <summary>
    /// In charge of building the DeviceProvider on startup
    /// </summary>
    [Export(typeof(IApplicationStartupTask))]
    internal class DatabaseStartupTask : IApplicationStartupTask
    {
        /// <inheritdoc />
        public void ExecuteApplicationReadyTask()
        {
            
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <inheritdoc />
        public void ExecuteApplicationStartupTask()
        {
            // The task is not awaited, so startup returns before the provider is built.
            Task.Run(async () =>
            {
                // A null product list makes the count null rather than zero, so only a failed
                // build or an empty list logs the error.
                if (!await MarvinDeviceDatabase.BuildDeviceSupportProvider() || DeviceSupportProvider.DeviceProvider.Products()?.Count() == 0)
                    Log.Error("Failed to build database from install location. ");
            });
        }
    }
}
