/*
 * Coordinates taking drives online and offline through one shared instance. Going online either
 * runs a validation task whose completion callback decides the outcome and may show a resolver
 * dialog, or validates synchronously and can resolve missing parameters with no dialog. Going
 * offline can be vetoed by subscribers, can reconcile and save the offline clone, and then moves
 * the drive onto the clone's value provider and disposes the clone. The drive is added to
 * _drivesTransitioning before any work starts and removed when the path finishes, which stops
 * overlapping transitions on the same drive. A lost connection on an activated drive triggers the
 * offline path.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Telemetry;
using FenveZa.Virgo.Project.Drives.Tasks;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Dialogs.Services;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Threading;

namespace FenveZa.Virgo.Project.Drives.Online
{
    [Export(typeof(IOnlineManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class OnlineManager : IOnlineManager
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Tracks drives that are going through the on/offline transition
        /// </summary>
        private readonly List<IDrive> _drivesTransitioning = new List<IDrive>();

        /// <summary>
        /// Resolved only when a resolver dialog is first shown.
        /// </summary>
        [Import] private Lazy<IDialogHostService> _dialogHostService;

        /// <summary>
        /// A single stopwatch serves all drives, so each new online attempt replaces it, and the
        /// reported time is measured from the most recent start.
        /// </summary>
        private Stopwatch _sw;

        /// <summary>
        /// This event raised when on/offline transition completes. It does not give any information
        /// about success/failure of the transition.
        /// </summary>
        public event EventHandler<OnlineTransitionEventArgs> OnlineTransitionCompleted;

        /// <summary>
        /// Raised synchronously before an offline transition. A handler can set Block with a
        /// BlockReason on the shared args to veto it.
        /// </summary>
        public event EventHandler<OfflineTransitionRequestedEventArgs> OfflineTransitionRequested;

        public bool SetDriveOnline(IDrive drive, MismatchBehaviour mismatchBehaviour, DriveOnlineOptions options)
        {
            return SetDriveOnline(drive, mismatchBehaviour, options, null);
        }

        /// <summary>
        /// A true result means the transition was started or finished, not that the drive is
        /// online. The dialog path returns true before validation has even completed, and the real
        /// outcome arrives through OnlineTransitionCompleted.
        /// </summary>
        public bool SetDriveOnline(IDrive drive, MismatchBehaviour mismatchBehaviour, DriveOnlineOptions options, DeviceDifferenceInfo deviceDifferenceInfo)
        {
            // Only a drive in the Offline state can start going online, and any other state
            // returns false.
            if (drive.OnlineState != OnlineState.Offline)
            {
                TelemetryProvider.AddEvent("SetDriveOnline", "Already Online");
                return false;
            }

            // A second request for a drive that is already transitioning is rejected rather than
            // queued.
            if (_drivesTransitioning.Contains(drive))
            {
                TelemetryProvider.AddEvent("SetDriveOnline", "Already Transitioning");
                Logger.Warn("Take drive online: Ignoring as drive currently undergoing on/offline transition");
                return false;
            }

            Logger.Info("Taking drive online [{0}]", GetDeviceCommsAddress(drive));
            _sw = Stopwatch.StartNew();
            // Start the process of going online to check for any mismatches
            _drivesTransitioning.Add(drive);

            // Without ShowNoDialogs the work is asynchronous: the task is started, the method
            // returns true, and the completion callback finishes the transition.
            if (!options.HasFlag(DriveOnlineOptions.ShowNoDialogs))
            {
                //Execute the online validation task first to verify mismatches
                var onlineActivator = new OnlineActivator(drive);
                var onlineValidationTask = new OnlineValidationTask(onlineActivator.OnlineValidator);
                onlineValidationTask.TaskCompleted += (o, e) =>
                {
                    ContinueOnlineAfterValidation(onlineActivator);
                    CommandManager.InvalidateRequerySuggested(); // Go online commands need to know about the result of the validation task
                };

                Logger.Info("Executing online validation task");
                onlineValidationTask.Execute();
            }
            else
            {
                // Without dialogs everything happens synchronously on the caller's thread.
                var onlineActivator = new OnlineActivator(drive);

                // DOUBLE NEGATIVE ALERT - if we should validate, proceed otherwise skip this all together
                if (mismatchBehaviour != MismatchBehaviour.DoNotValidate)
                {
                    // Validation here blocks until it completes, so the Result checked below is
                    // final.
                    onlineActivator.OnlineValidator.Validate();

                    // As we are validating then check if we can go online
                    if (CanGoOnline(onlineActivator, options))
                    {
                        // No validation issues, or the mismatches were resolved
                        if (onlineActivator.OnlineValidator.Result == OnlineValidationResult.Passed || (mismatchBehaviour == MismatchBehaviour.ResolveAutomatically && onlineActivator.OnlineValidator.Result == OnlineValidationResult.MissingParameters))
                        {
                            onlineActivator.CloseOnlineValidator();
                            CompleteOnlineAction(onlineActivator);
                            return true;
                        }
                    }

                    // On failure the drive is released, listeners are told the attempt ended with
                    // the validator's failure reason, and the validator is closed last so that the
                    // reason is still readable when the event is raised.
                    _drivesTransitioning.Remove(onlineActivator.Drive);
                    RaiseOnlineTransitionCompleted(onlineActivator);
                    onlineActivator.CloseOnlineValidator();

                    return false;
                }
                else // Don't validate, attempt to go online
                {
                    // DoNotValidate skips every check. The result is true even if activation
                    // throws, because CompleteOnlineAction logs and swallows the exception.
                    onlineActivator.CloseOnlineValidator();
                    CompleteOnlineAction(onlineActivator);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the same validation as going online without any transition. The using block
        /// disposes the validator once the list is built.
        /// </summary>
        public DeviceDifferenceInfo GetMismatches(IDrive drive)
        {
            // The same checks as going online, without the transition; the differences found are the resolvable ones.
            using (var validator = new OnlineValidator(drive))
            {
                validator.Validate();
                var items = new List<DeviceDifferenceItem>();
                // A Product item is reported only when an online drive was found but the
                // connection failed, and it is not marked resolvable.
                if (validator.OnlineDrive != null && validator.Result == OnlineValidationResult.FailedToConnect)
                    items.Add(new DeviceDifferenceItem { MismatchType = DeviceDifferenceType.Product, Device1Value = drive.Classifier?.DeviceName, Device2Value = validator.OnlineDrive.Classifier?.DeviceName });
                // A model mismatch can only be resolved by changing device 1, a mode mismatch by
                // changing either side, and a firmware mismatch only on device 1, with no values
                // filled in for firmware.
                if (validator.HasDifferentModel)
                    items.Add(new DeviceDifferenceItem { MismatchType = DeviceDifferenceType.Model, Resolvable = true, CanMakeDevice1Match = true, Device1Value = drive.Model?.Name, Device2Value = validator.OnlineDrive.Model?.Name });
                if (validator.HasDifferentMode)
                    items.Add(new DeviceDifferenceItem { MismatchType = DeviceDifferenceType.Mode, Resolvable = true, CanMakeDevice1Match = true, CanMakeDevice2Match = true, Device1Value = drive.Mode?.Caption, Device2Value = validator.OnlineDrive.Mode?.Caption });
                if (validator.HasDifferentVersion)
                    items.Add(new DeviceDifferenceItem { MismatchType = DeviceDifferenceType.Firmware, Resolvable = true, CanMakeDevice1Match = true });
                return new DeviceDifferenceInfo(drive, validator.OnlineDrive, items);
            }
        }

        /// <summary>
        /// Returns true both when the drive is already offline and when it is already
        /// transitioning. Only a subscriber veto returns false.
        /// </summary>
        public bool SetDriveOffline(IDrive drive, DriveOfflineOptions options)
        {
            if (drive.OnlineState != OnlineState.Online)
            {
                TelemetryProvider.AddEvent("SetDriveOffline", "Already Offline");
                return true;
            }

            if (_drivesTransitioning.Contains(drive))
            {
                Logger.Warn("Take drive offline [{0}]: Ignoring as drive currently undergoing on/offline transition", GetDeviceCommsAddress(drive));
                TelemetryProvider.AddEvent("SetDriveOffline", "Already Transitioning");
                return true;
            }

            Logger.Info("Taking drive offline [{0}]", GetDeviceCommsAddress(drive));

            if (OfflineTransitionRequested != null)
            {
                var offlineTransitionArgs = new OfflineTransitionRequestedEventArgs(drive);
                OfflineTransitionRequested(this, offlineTransitionArgs);

                // All handlers share one args object, so whatever Block value is left after the
                // last handler decides the outcome.
                if (offlineTransitionArgs.Block)
                {
                    Logger.Info("Offline transition blocked: " + offlineTransitionArgs.BlockReason);
                    TelemetryProvider.AddEvent("SetDriveOffline", $"Blocked - {offlineTransitionArgs.BlockReason}");
                    return false;
                }
            }

            // Start the process of going offline to check for any mismatches
            _drivesTransitioning.Add(drive);

            // With no clone there is nothing to switch to: the drive is released and true is
            // returned with its value providers still attached.
            if (drive.OfflineDrive == null)
            {
                Logger.Error("Offline drive clone is not available.");
                _drivesTransitioning.Remove(drive);
                return true;
            }

            //Resolver 
            if (options.HasFlag(DriveOfflineOptions.ResolveOfflineFirst))
            {
                // A new resolver is created directly here. Its false result does not stop the
                // transition, so offline proceeds even if reconciliation failed partway through.
                var resolver = new OfflineResolver();
                resolver.Resolve(drive, drive.OfflineDrive);

                // We do this here as the CommentsArchiveFile will not sync offline to online
                // OfflineResolver is used for both drive clone and options clone (so we only want to do it once)

                var offlineValueProvider = (drive.OfflineDrive as IDevice)?.ValueProvider as IParameterFile;
                // The clone's values are saved to file only when its value provider is a parameter
                // file.
                if (offlineValueProvider != null)
                    offlineValueProvider.Save();

                (drive.OfflineDrive as IDevice)?.SaveToValueProvider(true); //save any changes to comment. 
            }

            // When goinge offline with no resolver, save the changes to the online drive before we detach it. 
            if (options.HasFlag(DriveOfflineOptions.SaveOnlineValuesBeforeGoingOffline))
            {
                // Saving happens before the detach below, while the drive is still connected to
                // its online provider.
                drive.SaveToValueProvider(true); //save any changes to comment.
            }

            // When going offline we want to drop of all connections. 
            drive.DetachValueProviders(true);
            if (drive.OfflineDrive != null)
            {
                Logger.Debug("Opening drive and options with the offline value provider");
                // The drive takes over the clone's value provider. The clone is then detached,
                // disposed and cleared, so this transition cannot reuse it.
                drive.OpenValueProvider(drive.OfflineDrive.ValueProvider);
                // Clears the user-modified flags after the provider switch.
                drive.ResetModifiedByUserAll();
                (drive.OfflineDrive as IDevice)?.DetachValueProvider();
                (drive.OfflineDrive as IDisposable)?.Dispose();
                drive.OfflineDrive = null;
            }
            _drivesTransitioning.Remove(drive);

            Logger.Info("Completed offline transition [{0}]", GetDeviceCommsAddress(drive));
            // The command requery has to happen after the drive is removed from the transitioning
            // list, or the commands would still see the drive as busy.
            CommandManager.InvalidateRequerySuggested(); // Go offline commands need to know the results of the online task
            
            return true;
        }

        /// <summary>
        /// CanGoOnline is called with default options here, so a MissingParameters result always
        /// shows the resolver dialog on this path.
        /// </summary>
        private void ContinueOnlineAfterValidation(OnlineActivator onlineActivator)
        {
            if (CanGoOnline(onlineActivator))
            {
                onlineActivator.CloseOnlineValidator();
                // Activation is queued on the dispatcher of the thread running the callback rather
                // than run inline. The validation task's completion handler therefore returns
                // before activation starts.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CompleteOnlineAction(onlineActivator);
                }));
            }
            else
            {
                // No valid action we can take, and mismatches still exist, stop the connection
                Logger.Info("Unable to take drive online [{0}]", GetDeviceCommsAddress(onlineActivator.Drive));
                _drivesTransitioning.Remove(onlineActivator.Drive);
                RaiseOnlineTransitionCompleted(onlineActivator);
                onlineActivator.CloseOnlineValidator();
            }
        }

        /// <summary>
        /// Exceptions from activation are logged and not rethrown. The finally block always
        /// releases the drive, raises the completion event and logs the elapsed time, whether or
        /// not activation succeeded.
        /// </summary>
        private void CompleteOnlineAction(OnlineActivator onlineActivator)
        {
            try
            {
                onlineActivator.Activate();
                if (onlineActivator.Drive?.ValueProvider is IConnection conn)
                {
                    // A Lost status later on this connection runs the normal offline path with
                    // default options, including its veto and transitioning checks.
                    conn.StatusChanged += (sender, args) =>
                        {
                            if (args.NewStatus == ConnectionStatus.Lost)
                                SetDriveOffline(onlineActivator.Drive, DriveOfflineOptions.Default);
                        };
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Online activation threw an exception");
            }
            finally
            {
                _drivesTransitioning.Remove(onlineActivator.Drive);
                RaiseOnlineTransitionCompleted(onlineActivator);
                Logger.Info("Completed online transition [{0}]. Took {1}ms", GetDeviceCommsAddress(onlineActivator.Drive), _sw.ElapsedMilliseconds);
                _sw.Stop();
            }
        }

        private void RaiseOnlineTransitionCompleted(OnlineActivator onlineActivator)
        {
            // The event arguments carry LastFailureReason, which is null when there is no
            // validator or no failure, so a null value is the only sign of success that listeners
            // get.
            OnlineTransitionCompleted?.Invoke(this, new OnlineTransitionEventArgs(onlineActivator.Drive, onlineActivator.OnlineValidator?.LastFailureReason));

            // Telemetry records the failure reason when there is one, and otherwise records a
            // fixed success label.
            if (onlineActivator.OnlineValidator?.LastFailureReason != null)
            {
                TelemetryProvider.AddEvent("SetDriveOnline", onlineActivator.OnlineValidator?.LastFailureReason);
            }
            else
            {
                TelemetryProvider.AddEvent("SetDriveOnline", "Already Online");
            }            
        }

        /// <summary>
        /// Decides from the validation result alone. Cancelled falls through to Failed and returns
        /// false, Passed returns true, and MissingParameters depends on whether the resolver
        /// succeeds.
        /// </summary>
        private bool CanGoOnline(OnlineActivator onlineActivator, DriveOnlineOptions options = DriveOnlineOptions.Default)
        {
            switch (onlineActivator.OnlineValidator.Result)
            {
                case OnlineValidationResult.NotValidated:
                    Logger.Warn("Unexpectedly tried to decide whether drive can go online before validation has finished");
                    return false;
                case OnlineValidationResult.Cancelled:
                    // OnlineValidator was cancelled, do nothing
                case OnlineValidationResult.Failed:
                    // OnlineValidator failed
                    return false;
                case OnlineValidationResult.Passed:
                    // Validation passed with no failures, continue to online
                    return true;
                case OnlineValidationResult.MissingParameters:
                    // We can resolve mismatches, show resolver dialog
                    if (!options.HasFlag(DriveOnlineOptions.ShowNoDialogs))
                    {
                        return ShowResolverDialog(onlineActivator);
                    }
                    else
                    {
                        return ResolverNoDialog(onlineActivator);
                    }
                default:
                    // Unknown
                    return false;
            }
        }

        /// <summary>
        /// A true result means the user accepted the dialog and the resolver was initialised from
        /// the dialog's context. A cancelled dialog returns false, and the caller then abandons the
        /// attempt.
        /// </summary>
        private bool ShowResolverDialog(OnlineActivator onlineActivator)
        {
            // Show dialog
            var dialog = IoC.TryGetInstance<IOnlineResolverDialog>();
            dialog.Initialise(onlineActivator.OnlineValidator);

            Logger.Info("Showing online resolver dialog");
            var result = _dialogHostService.Value.ShowDialog(dialog);

            if (result)
            {
                Logger.Info("Resolver dialog was okayed");
                onlineActivator.InitialiseResolver(dialog.DialogContext);
                return result;
            }

            Logger.Info("Resolver dialog was cancelled");
            return result;
        }

        /// <summary>
        /// Always chooses to update the online mode with the offline mode, and returns true for any
        /// activator that is not null.
        /// </summary>
        private bool ResolverNoDialog(OnlineActivator onlineActivator)
        {
            if (onlineActivator == null)
                return false;

            const bool resolverOk = true;
            var mode = OnlineResolutionForMode.UpdateOnlineModeWithOfflineMode;

            onlineActivator.InitialiseResolver(resolverOk, mode);

            return true;
        }

        /// <summary>
        /// Returns a placeholder for logging when the device is null or has no connection settings.
        /// Otherwise the settings address is cast to a string.
        /// </summary>
        private string GetDeviceCommsAddress(IDevice device)
        {
            if (device == null) return "NoDevice";
            if (device is not IConnectionSettingsProvider csp) return "NoCommsSettings";
            return (string)csp.Settings.Address;
        }
    }
}
