namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
    using System.ComponentModel.Composition;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Slots;
    using FenveZa.Transfers;

    /// <summary>
    /// Defines the <see cref="AdvancedDownloadJob" />.
    /// </summary>
    internal class AdvancedDownloadJob : AdvancedTransferJob, IAdvancedDownloadJob
    {
        /// <summary>
        /// Defines the Logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defines the _transferJobFactory.
        /// </summary>
        [Import]
        private ITransferJobFactory _transferJobFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedDownloadJob"/> class.
        /// </summary>
        /// <param name="device">The device<see cref="IDevice"/>.</param>
        public AdvancedDownloadJob(IDevice device)
            : base(device)
        {
        }

        /// <summary>
        /// Gets the Title.
        /// </summary>
        public override string Title
        {
            // The title comes from the localised string table, so it follows the current UI
            // culture.
            get { return Strings.SR.ParameterDownloadTitle; }
        }

        /// <summary>
        /// Gets a value indicating whether IsPreventedWhenDriveActive.
        /// </summary>
        protected override bool IsPreventedWhenDriveActive
        {
            // A download changes the drive's parameters, so the preview refuses it while the drive
            // is active.
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the SourceParameterFile.
        /// </summary>
        public IParameterFile SourceParameterFile { get; set; }

        /// <summary>
        /// Gets or sets the PostDownloadAction.
        /// </summary>
        public PostDownloadAction PostDownloadAction { get; set; }

        /// <summary>
        /// The GetIndependentParameterFile.
        /// </summary>
        /// <returns>The <see cref="IParameterFile"/>.</returns>
        protected override IParameterFile GetIndependentParameterFile()
        {
            // The file set through SourceParameterFile is used as is; it is null until a caller
            // assigns it.
            return this.SourceParameterFile;
        }

        /// <summary>
        /// The ValidateInBackground.
        /// </summary>
        /// <returns>The <see cref="PreviewResult"/>.</returns>
        protected override PreviewResult ValidateInBackground()
        {
            // The independent file is checked only when it is in use; the project drive path
            // relies on the base class checks instead.
            if (this.UsesIndependentParameterFile)
            {
                if (this.SourceParameterFile == null)
                {
                    return PreviewResult.TransferFileNotSet;
                }

                // A file with no classifier cannot be matched to a product, so it is reported as
                // corrupt drive data before the base checks run.
                if (this.SourceParameterFile.Classifier == null)
                {
                    return PreviewResult.DriveDataCorrupt;
                }
            }

            return base.ValidateInBackground();
        }

        /// <summary>
        /// The CreateJobs.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        protected override bool CreateJobs()
        {
            // A null file makes CreateJobs return false, and Start then marks the whole job as
            // failed.
            IParameterFile parameterFile = this.GetTransferParameterFile();
            if (parameterFile != null)
            {
                ITransferJob paramDownloadJob = this._transferJobFactory.CreateWriteParameterFileJob(this.OnlineDevice, parameterFile, ParameterTransferOptions.Default);
                this._jobs.Add(paramDownloadJob);

                // SaveDrive takes precedence: when both SaveDrive and ResetAfterDownload are set,
                // only the save job is added.
                if (this.PostDownloadAction.HasFlag(PostDownloadAction.SaveDrive))
                {
                    this._jobs.Add(new SaveDriveJob(this.OnlineDevice));
                }
                else if (this.PostDownloadAction.HasFlag(PostDownloadAction.ResetAfterDownload))
                {
                    this._jobs.Add(new ResetDriveJob(this.OnlineDevice));
                }

                // Fieldbus resets are added after the save or reset job, and only slots that hold
                // a device get one.
                if (this.PostDownloadAction.HasFlag(PostDownloadAction.ResetFieldbusses))
                {
                    foreach (ISlot slot in this.OnlineDevice.Slots)
                    {
                        if (slot.Device != null)
                        {
                            this._jobs.Add(new ResetDriveJob(slot.Device));
                        }
                    }
                }

                return true;
            }

            return false;
        }
    }
}
