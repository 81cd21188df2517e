/*
 * MEF exports this factory under `IAdvancedTransferJobFactory`. It turns a device and a transfer
 * direction into a download or upload advanced job; for any other direction it returns null, so
 * callers must handle a null job.
 */
using System.ComponentModel.Composition;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
    /// <summary>
    /// Defines the <see cref="AdvancedTransferJobFactory" />.
    /// </summary>
    [Export(typeof(IAdvancedTransferJobFactory))]
    public class AdvancedTransferJobFactory : IAdvancedTransferJobFactory
    {
        /// <summary>
        /// Defines the Logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The CreateTransferJob.
        /// </summary>
        /// <param name="device">The device<see cref="IDevice"/>.</param>
        /// <param name="direction">The direction<see cref="TransferDirection"/>.</param>
        /// <returns>The <see cref="ITransferJob"/>.</returns>
        public ITransferJob CreateTransferJob(IDevice device, TransferDirection direction)
        {
            // Checked before logging, which reads the device's display name and classifier.
            Requires.NotNull(device, nameof(device));
            Logger.Info(
                "Creating advanced transfer job for device '{0}' ({1}), direction={2}",
                device.DisplayName,
                device.Classifier,
                direction);

            switch (direction)
            {
                case TransferDirection.Download:
                    return new AdvancedDownloadJob(device);
                case TransferDirection.Upload:
                    return new AdvancedUploadJob(device);
                // Directions other than download and upload produce no job.
                default:
                    return null;
            }
        }
    }
}
