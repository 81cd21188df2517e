using System;
using System.Threading;
using FenveZa.Common.Utils.General;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
    /// <summary>
    /// Abstract parent for <see cref="OfflineTransferData"/> and <see cref="OnlineTransferData"/>
    /// </summary>
    internal abstract class DriveTransferData : IDisposable
    {
        /// <summary>
        /// Defines the Logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defines the _originalDevice.
        /// </summary>
        private readonly IDevice _originalDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveTransferData"/> class.
        /// </summary>
        /// <param name="originalDevice">The originalDevice<see cref="IDevice"/>.</param>
        protected DriveTransferData(IDevice originalDevice)
        {
            Requires.NotNull(originalDevice, nameof(originalDevice));

            // The original device is kept as given; derived classes resolve the online and offline
            // devices from it.
            this._originalDevice = originalDevice;
            Logger.Info("Creating {0} for {1}", this.GetType().Name, originalDevice.Classifier);
        }

        /// <summary>
        /// Gets the OriginalDevice.
        /// </summary>
        protected IDevice OriginalDevice
        {
            get { return this._originalDevice; }
        }

        /// <summary>
        /// Gets the OnlineDevice.
        /// </summary>
        internal abstract IDevice OnlineDevice { get; }

        /// <summary>
        /// Gets the OfflineDevice.
        /// </summary>
        internal abstract IDevice OfflineDevice { get; }

        /// <summary>
        /// Gets the OnlineClassifier.
        /// </summary>
        internal abstract IClassifier OnlineClassifier { get; }

        /// <summary>
        /// Defines the ParameterValidationThreadId.
        /// </summary>
        protected int ParameterValidationThreadId { get; set; }

        /// <summary>
        /// The Dispose.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// "(The DriveData may not even be a CTItem, it may just be a device on the network)
        /// </summary>
        internal CTItem GetOriginalDriveItem()
        {
            // Returns null when the original device is not a CTItem.
            return this._originalDevice as CTItem;
        }

        /// <summary>
        /// The GetOfflineDriveAsParameterFile.
        /// </summary>
        /// <returns>The <see cref="IParameterFile"/>.</returns>
        internal IParameterFile GetOfflineDriveAsParameterFile()
        {
            if (this.OfflineDevice != null)
            {
                // This is null when the offline device's value provider is not a parameter file.
                return this.OfflineDevice.ValueProvider as IParameterFile;
            }

            Logger.Warn("Unknown or null value provider");
            return null;
        }

        /// <summary>
        /// The ValidateConnection.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal abstract bool ValidateConnection();

        /// <summary>
        /// The CanValidateParameterValues.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool CanValidateParameterValues()
        {
            // This occurs some time after the comms are validated in the background thread, and
            // it ensures that we are on the UI thread before attempting to validate parameters
            return this.ParameterValidationThreadId == Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// The FindOnlineDevice.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal abstract bool FindOnlineDevice();

        /// <summary>
        /// The ValidateDriveIsInactive.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal abstract bool ValidateDriveIsInactive();
    }
}
