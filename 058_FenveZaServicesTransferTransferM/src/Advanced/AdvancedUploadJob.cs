/*
 * Uploads the online drive's parameters. A temporary parameter file is made from the device's
 * identity and the classifiers of its occupied slots. A read job fills that file from the drive,
 * and a merge job then places the result either in a new file named by `TargetParameterFilename`
 * or in the project drive. `Finish` disposes the temporary file after the base class has finished.
 */
namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
    using System;
    using System.ComponentModel.Composition;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Transfers;

    /// <summary>
    /// Defines the <see cref="AdvancedUploadJob" />.
    /// </summary>
    internal class AdvancedUploadJob : AdvancedTransferJob, IAdvancedUploadJob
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
        /// Defines the _tempParameterFile.
        /// </summary>
        private IParameterFile _tempParameterFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedUploadJob"/> class.
        /// </summary>
        /// <param name="device">The device<see cref="IDevice"/>.</param>
        public AdvancedUploadJob(IDevice device)
            : base(device)
        {
        }

        /// <summary>
        /// Gets the Title.
        /// </summary>
        public override string Title
        {
            get { return Strings.SR.ParameterUploadTitle; }
        }

        /// <summary>
        /// Gets a value indicating whether IsPreventedWhenDriveActive.
        /// </summary>
        protected override bool IsPreventedWhenDriveActive
        {
            // Uploads are allowed while the drive is active, so preview never returns
            // `DriveMustBeDisabled` for them.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the TargetParameterFilename.
        /// </summary>
        public string TargetParameterFilename { get; set; }

        /// <summary>
        /// The CreateJobs.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        protected override bool CreateJobs()
        {
            Logger.Debug("Creating jobs");

            // The temporary file is kept in a field because both the read job and the merge job
            // use it, and `Finish` disposes it.
            this._tempParameterFile = CreateOnlineParameterFileWithoutParameters(this.OnlineDevice);
            ITransferJob readJob = this._transferJobFactory.CreateReadParameterFileJob(
                this.OnlineDevice, this._tempParameterFile, ParameterTransferOptions.Default);
            // The read job is added before the merge job, so the merge runs on the file the read
            // has filled.
            this._jobs.Add(readJob);

            // `TargetParameterFilename` is only used by the independent-file branch.
            if (this.UsesIndependentParameterFile)
            {
                MergeNewParameterFileJob mergeJob = new MergeNewParameterFileJob(
                    this.DriveTransferData,
                    this._tempParameterFile,
                    this.TargetParameterFilename);
                this._jobs.Add(mergeJob);
            }
            else
            {
                MergeProjectDriveJob mergeJob = new MergeProjectDriveJob(
                    this.DriveTransferData, 
                    this._tempParameterFile);
                this._jobs.Add(mergeJob);
            }

            // Always succeeds, so `Start` can only fail here through an exception.
            return true;
        }

        /// <summary>
        /// The Finish.
        /// </summary>
        protected override void Finish()
        {
            Logger.Debug("Finishing job");
            // The base finish runs before the temporary file is disposed; the file is disposed
            // only if it implements `IDisposable`.
            base.Finish();

            if (this._tempParameterFile is IDisposable)
            {
                (this._tempParameterFile as IDisposable).Dispose();
            }
        }

        /// <summary>
        /// The GetIndependentParameterFile.
        /// </summary>
        /// <returns>The <see cref="IParameterFile"/>.</returns>
        protected override IParameterFile GetIndependentParameterFile()
        {
            // Returns a new file with identity and slot options but no parameter values, made on
            // each call.
            return CreateOnlineParameterFileWithoutParameters(this.OnlineDevice);
        }

        /// <summary>
        /// The CreateOnlineParameterFileWithoutParameters.
        /// </summary>
        /// <param name="onlineDevice">The onlineDevice<see cref="IDevice"/>.</param>
        /// <returns>The <see cref="IParameterFile"/>.</returns>
        private static IParameterFile CreateOnlineParameterFileWithoutParameters(IDevice onlineDevice)
        {
            // The file copies the device's classifier, model, region and mode, so the read job
            // targets a matching layout.
            ParameterFile parameterFile = new ParameterFile 
            { 
                Classifier = onlineDevice.Classifier,
                Model = onlineDevice.Model,
                Region = onlineDevice.Region, 
                Mode = onlineDevice.Mode,
                FileType = FenveZa.Parameters.ParameterFileType.CommissioningFile
            };

            // The flag is combined with the existing options rather than replacing them.
            parameterFile.ParameterSerialisationOptions |= ParameterSerialisationOptions.IgnoreParameters;

            foreach (var slot in onlineDevice.Slots)
            {
                // Empty slots are skipped; each occupied slot is registered as an option under its
                // slot number with its device's classifier.
                if (slot.Device != null)
                {
                    parameterFile.AddOption(slot.Number, slot.Device.Classifier);
                }
            }

            return parameterFile;
        }
    }
}
