/*
 * Base class for advanced parameter transfer jobs. The constructor wraps the device in online or
 * offline transfer data, and that shared `_driveTransferData` feeds `OnlineDevice`, validation and
 * the choice of parameter file. `Preview` runs checks on a background task, then repeats the
 * drive-active check through `ValidateInForeground` on the captured synchronization context before
 * calling `FinishPreview`. `Start` locates the online device, confirms it is still at comms and
 * asks the subclass to build child jobs in `_jobs` before handing them to the compound runner.
 * Changes of the active child job, including the children of nested compound jobs, are turned into
 * `ActiveDescription` updates.
 */
namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using FenveZa.Common;
    using FenveZa.Common.Utils.General;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.Transfer.TransferManager.Strings;
    using FenveZa.Slots;
    using FenveZa.Transfers;

    /// <summary>
    /// Defines the <see cref="AdvancedTransferJob" />.
    /// </summary>
    internal abstract class AdvancedTransferJob : CompoundJob, IAdvancedTransferJob, IDisposable
    {
        /// <summary>
        /// Defines the Logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defines the _driveTransferData.
        /// </summary>
        private readonly DriveTransferData _driveTransferData;

        /// <summary>
        /// Defines the _activeDescription.
        /// </summary>
        private string _activeDescription;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedTransferJob"/> class.
        /// </summary>
        /// <param name="device">The device<see cref="IDevice"/>.</param>
        protected AdvancedTransferJob(IDevice device)
        {
            // The device is checked first because the log call and the type tests below
            // dereference it.
            Requires.NotNull(device, nameof(device));
            Logger.Info("Creating {0} for {1}", GetType().Name, device.Classifier);

            // MEF fills the `[Import]` fields here, including `_transferJobFactory` declared in
            // the subclasses, so they are available by the time `CreateJobs` runs.
            AttributedModelServices.SatisfyImportsOnce(SystemInstances.MEFContainer, this);

            // The value provider decides the mode: a comms provider means a live drive, a
            // parameter file means an offline project drive.
            if (device.ValueProvider is ICommsValueProvider)
            {
                _driveTransferData = new OnlineTransferData(device);
            }
            else if (device.ValueProvider is IParameterFile)
            {
                _driveTransferData = new OfflineTransferData(device);
            }
            else
            {
                // In this branch `_driveTransferData` stays null. Members that read it without a
                // check, such as `OnlineDevice` and `FindOnlineDevice`, would then throw; only
                // `Dispose` guards against it.
                Logger.Warn("Failed to determine whether original device is online or offline");
            }

            // Falls back to the classifier's device name when the display name is null or empty.
            DeviceDescription = !string.IsNullOrEmpty(device.DisplayName) ?
                device.DisplayName : device.Classifier.DeviceName;
            State = TransferState.Initialising;

            // The compound base raises this event when it moves to another child job, which is how
            // `ActiveDescription` follows the progress of the job.
            ActiveJobChanged += OnActiveJobChanged;
        }

        /// <summary>
        /// Defines the ActiveDescriptionChanged.
        /// </summary>
        public event EventHandler ActiveDescriptionChanged;

        /// <summary>
        /// Gets a value indicating whether IsPreventedWhenDriveActive.
        /// </summary>
        protected abstract bool IsPreventedWhenDriveActive { get; }

        /// <summary>
        /// Gets or sets the UsesIndependentParameterFile.
        /// </summary>
        public bool UsesIndependentParameterFile { get; set; }

        /// <summary>
        /// Gets the ActiveDescription.
        /// </summary>
        public string ActiveDescription
        {
            get
            {
                return _activeDescription;
            }

            private set
            {
                // Listeners are only notified on a real change of text, so setting the same title
                // twice raises nothing.
                if (_activeDescription != value)
                {
                    Logger.Debug("For {0}, changing ActiveDescription to '{1}'", Title, value);

                    _activeDescription = value;

                    // The handler is copied to a local so a listener unsubscribing between the
                    // null test and the call cannot leave a null delegate to invoke.
                    EventHandler handler = ActiveDescriptionChanged;
                    if (handler != null)
                    {
                        handler(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Gets OnlineDevice.
        /// </summary>
        protected IDevice OnlineDevice
        {
            // Delegates to the transfer data and throws if the constructor could not choose online
            // or offline data.
            get { return _driveTransferData.OnlineDevice; }
        }

        /// <summary>
        /// Gets the DeviceDescription.
        /// </summary>
        protected string DeviceDescription { get; private set; }

        /// <summary>
        /// Gets the DriveTransferData.
        /// </summary>
        protected DriveTransferData DriveTransferData
        {
            get { return _driveTransferData; }
        }

        /// <summary>
        /// The Start.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Start()
        {
            Logger.Info("Starting advanced parameter transfer job");
            bool jobStarted = false;

            // Each step runs only if the previous one succeeded, so the first failure stops the
            // chain and no child jobs are created after a failed lookup.
            if (!FindOnlineDevice())
            {
                Logger.Warn("Failed to find online device");
            }
            else if (!VerifyOnlineDriveIsStillOnline())
            {
                Logger.Warn("Cannot create transfer jobs because device is no longer online");
            }
            else if (!CreateJobs())
            {
                Logger.Warn("Failed to create transfer jobs");
            }
            else
            {
                // `jobStarted` is true only when the base compound job actually started the child
                // jobs.
                jobStarted = base.Start();
            }

            // Every failure path, including `base.Start` returning false, is reported the same
            // way: hardware failure, error status and failed state.
            if (!jobStarted)
            {
                Result = TransferResult.HardwareFailure;
                StatusCode = ValueStatus.Error;
                State = TransferState.Failed;
            }

            return jobStarted;
        }

        /// <summary>
        /// The Preview.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Preview()
        {
            Logger.Info("Starting preview for '{0}'", Title);
            // Previewing is reported immediately, but the verdict comes later through
            // `FinishPreview`, so the returned true only means the check was launched.
            State = TransferState.Previewing;
            StartValidationInBackground();
            return true;
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposes the transfer data and every child job that implements `IDisposable`, then
            // drops the job list.
            Logger.Debug("Disposing of job for {0}", DeviceDescription);

            if (_driveTransferData != null)
            {
                _driveTransferData.Dispose();
            }

            foreach (ITransferJob job in _jobs)
            {
                if (job is IDisposable)
                {
                    (job as IDisposable).Dispose();
                }
            }

            _jobs = null;
        }

        /// <summary>
        /// The CreateJobs.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        protected abstract bool CreateJobs();

        /// <summary>
        /// The GetIndependentParameterFile.
        /// </summary>
        /// <returns>The <see cref="IParameterFile"/>.</returns>
        protected abstract IParameterFile GetIndependentParameterFile();

        /// <summary>
        /// The FindOnlineDevice.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        protected bool FindOnlineDevice()
        {
            return _driveTransferData.FindOnlineDevice();
        }

        /// <summary>
        /// The VerifyOnlineDriveIsStillOnline.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        protected bool VerifyOnlineDriveIsStillOnline()
        {
            if (OnlineDevice != null)
            {
                // Only the `AtComms` state counts as online; any other state returns false.
                return OnlineDevice.OnlineState.Equals(FenveZa.Common.Devices.OnlineState.AtComms);
            }

            // No online device is treated as not online.
            return false;
        }

        /// <summary>
        /// The CollateResults.
        /// </summary>
        protected override void CollateResults()
        {
            base.CollateResults();

            // The lowest status value among the children becomes the status of the whole job, so
            // one failing child lowers the overall status. On an empty `Jobs` sequence, `Min` over
            // this non-nullable value type would throw.
            StatusCode = Jobs.Select(j => j.StatusCode).Min();
        }

        /// <summary>
        /// The GetTransferParameterFile.
        /// </summary>
        /// <returns>The <see cref="IParameterFile"/>.</returns>
        protected IParameterFile GetTransferParameterFile()
        {
            // A job using an independent file takes it from the subclass; otherwise the offline
            // project drive's value provider is used, which is null if that drive is not backed by
            // a parameter file.
            if (UsesIndependentParameterFile)
            {
                Logger.Debug("Getting independent parameter file");
                return GetIndependentParameterFile();
            }

            Logger.Debug("Getting offline drive as parameter file");
            return _driveTransferData.GetOfflineDriveAsParameterFile();
        }

        /// <summary>
        /// The ValidateInBackground.
        /// </summary>
        /// <returns>The <see cref="PreviewResult"/>.</returns>
        protected virtual PreviewResult ValidateInBackground()
        {
            Logger.Debug("Validating in background");
            // The connection check comes first; if it fails, no other check runs.
            if (!_driveTransferData.ValidateConnection())
            {
                return PreviewResult.DriveNotInHostMode;
            }

            // `State` can change to cancelled while the background checks run, so it is tested
            // here and again after the slower checks.
            if (State == TransferState.Cancelled)
            {
                return PreviewResult.Cancelled;
            }

            // Family and product are compared only when transferring against the project drive; an
            // independent file is not checked against the online drive here.
            if (!UsesIndependentParameterFile)
            {
                if (!ValidateClassifier(_driveTransferData.OnlineClassifier, _driveTransferData.OfflineDevice.Classifier))
                {
                    return PreviewResult.ProductDifferent;
                }
            }

            // `IsDriveActive` returns false on any thread other than the one recorded in
            // `ParameterValidationThreadId`, so this check can pass here and still fail when
            // `ValidateInForeground` repeats it.
            if (IsPreventedWhenDriveActive)
            {
                if (IsDriveActive())
                {
                    return PreviewResult.DriveMustBeDisabled;
                }
            }

            if (State == TransferState.Cancelled)
            {
                return PreviewResult.Cancelled;
            }

            return PreviewResult.Ok;
        }

        /// <summary>
        /// The OnActiveJobChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="TransferJobChangedEventArgs"/>.</param>
        private void OnActiveJobChanged(object sender, TransferJobChangedEventArgs e)
        {
            // The handler is detached from the previous nested compound job so its later changes
            // no longer overwrite the description.
            if (e.OldJob is ICompoundTransferJob)
            {
                (e.OldJob as ICompoundTransferJob).ActiveJobChanged -= OnChildJob_ActiveJobChanged;
            }

            // For a nested compound job the description waits for that job's own active-job
            // change; only a simple job's title is shown at once.
            if (e.NewJob is ICompoundTransferJob)
            {
                (e.NewJob as ICompoundTransferJob).ActiveJobChanged += OnChildJob_ActiveJobChanged;
            }
            else
            {
                UpdateCurrentJobTitle(e.NewJob);
            }
        }

        /// <summary>
        /// The OnChildJob_ActiveJobChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="TransferJobChangedEventArgs"/>.</param>
        private void OnChildJob_ActiveJobChanged(object sender, TransferJobChangedEventArgs e)
        {
            UpdateCurrentJobTitle(e.NewJob);
        }

        /// <summary>
        /// The UpdateCurrentJobTitle.
        /// </summary>
        /// <param name="currentJob">The currentJob<see cref="ITransferJob"/>.</param>
        private void UpdateCurrentJobTitle(ITransferJob currentJob)
        {
            // A null job, for example when no child is active, clears the description to an empty
            // string rather than null.
            if (currentJob != null)
            {
                ActiveDescription = currentJob.Title;
            }
            else
            {
                ActiveDescription = string.Empty;
            }
        }

        /// <summary>
        /// The StartValidationInBackground.
        /// </summary>
        private void StartValidationInBackground()
        {
            Logger.Info("Starting background validation for '{0}'", Title);

            // The UI culture is captured on the calling thread and applied inside the task, so
            // strings produced during validation use the same culture as the caller.
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

            PreviewResult result = default(PreviewResult);
            Task validationTask = new Task(() =>
            {
                // Ensure our culture info is correct for this thread
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                // A thread's name can be set only once, and pool threads are reused, so only an
                // unnamed thread is named.
                if (Thread.CurrentThread.Name == null)
                {
                    Thread.CurrentThread.Name = "AdvancedTransferJobThread";
                }

                try
                {
                    // Cancellation gives a cancelled result; any other exception is reported as a
                    // drive that cannot be reached.
                    result = ValidateInBackground();
                }
                catch (OperationCanceledException)
                {
                    // Cancel
                    Logger.Debug("Cancelling preview");
                    result = PreviewResult.Cancelled;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Background validation failed");
                    result = PreviewResult.DriveNotInHostMode;
                }
            });

            // The continuation runs on the caller's synchronization context whatever the task's
            // outcome. It reads `result` after the task has assigned it.
            // `FromCurrentSynchronizationContext` throws if the caller has no synchronization
            // context.
            validationTask.ContinueWith(t => ValidateInForeground(result), TaskScheduler.FromCurrentSynchronizationContext());

            // The task is started only after the continuation is attached.
            validationTask.Start();
        }

        /// <summary>
        /// The ValidateInForeground.
        /// </summary>
        /// <param name="backgroundPreviewResult">The backgroundPreviewResult<see cref="PreviewResult"/>.</param>
        private void ValidateInForeground(PreviewResult backgroundPreviewResult)
        {
            Logger.Info("Validating in foreground");
            // Any failure from the background phase, cancellation included, ends the preview at
            // once.
            if (backgroundPreviewResult != PreviewResult.Ok)
            {
                FinishPreview(backgroundPreviewResult);
                return;
            }

            PreviewResult result = PreviewResult.Ok;

            // Repeated on the continuation's thread, where `CanValidateParameterValues` may now
            // allow the parameter check that was skipped in the background.
            if (IsPreventedWhenDriveActive)
            {
                if (IsDriveActive())
                {
                    result = PreviewResult.DriveMustBeDisabled;
                }
            }

            // Cancellation overrides a `DriveMustBeDisabled` result, because the later assignment
            // wins.
            if (State == TransferState.Cancelled)
            {
                result = PreviewResult.Cancelled;
            }

            FinishPreview(result);
        }

        /// <summary>
        /// The IsDriveActive.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool IsDriveActive()
        {
            // The drive counts as active only when its values can be checked on this thread and
            // the inactive check fails; if values cannot be checked, the result is false.
            return _driveTransferData.CanValidateParameterValues() &&
                !_driveTransferData.ValidateDriveIsInactive();
        }

        /// <summary>
        /// The ValidateClassifier.
        /// </summary>
        /// <param name="classifier1">The classifier1<see cref="IClassifier"/>.</param>
        /// <param name="classifier2">The classifier2<see cref="IClassifier"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private static bool ValidateClassifier(IClassifier classifier1, IClassifier classifier2)
        {
            Logger.Debug("Validating device classifiers");
            bool productsAreDifferent = false;

            try
            {
                // For example, two classifiers with equal family values but different product
                // values reach the third branch and make the method return false.
                if (classifier1 == null || classifier2 == null)
                {
                    Logger.Warn("A device classifier is null");
                    productsAreDifferent = true;
                }
                else if (classifier1.Family.Value != classifier2.Family.Value)
                {
                    Logger.Debug("Device families are different: {0} and {1}", classifier1.Family, classifier2.Family);
                    productsAreDifferent = true;
                }
                else if (classifier1.Product.Value != classifier2.Product.Value)
                {
                    Logger.Debug("Device products are different: {0} and {1}", classifier1.Product, classifier2.Product);
                    productsAreDifferent = true;
                }
            }
            catch (Exception ex)
            {
                // An exception while reading the classifiers is treated as a mismatch, with the
                // same false result as different products.
                Logger.Warn(ex, "Failed to validate device classifiers");

                return false;
            }

            bool productsAreMatching = !productsAreDifferent;
            Logger.Debug("Result of validating device products: {0}", productsAreMatching);

            // True only when both classifiers are non-null and their family and product values are
            // equal.
            return productsAreMatching;
        }
    }
}
