/*
 * Takes a drive online by cloning its current offline state, opening an online connection through
 * the imported connection manager, moving the drive onto that connection's value provider, and
 * then reconciling the live drive against the clone. The constructor builds the validator. A
 * caller may call one of the InitialiseResolver overloads before Activate; without one, difference
 * resolution is skipped and counts as success. Each resolver is built from the current validator,
 * so it should be created before CloseOnlineValidator clears it. Cloning and connection-check
 * failures end Activate with an error dialog rather than an exception, and the wait cursor is
 * reset on every exit path.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FenveZa.ActivityShell.Application.Services;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Online
{
    internal class OnlineActivator
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDrive _drive;
        /// <summary>
        /// Cleared by CloseOnlineValidator, after which the OnlineValidator property returns null
        /// and any resolver created afterwards receives null.
        /// </summary>
        private OnlineValidator _onlineValidation;
        private OnlineResolver _onlineResolver;
        /// <summary>
        /// Set by each Activate call. After a successful connection it becomes the drive's
        /// OfflineDrive and is the baseline that the resolver compares the online drive against.
        /// </summary>
        private IDrive _clonedOfflineDrive;

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor, so it is unset on an instance created
        /// any other way.
        /// </summary>
        [Import]
        private IConnectionManager _connectionManager;

        public OnlineActivator(IDrive drive)
        {
            Requires.NotNull(drive, "drive");

            // Must run before Activate, which reads _connectionManager without a null check.
            IoC.SatisfyImports(this);

            _drive = drive;
            _drive.ResetModifiedByUserAll();

            _onlineValidation = new OnlineValidator(drive);
        }

        public IOnlineValidator OnlineValidator
        {
            get { return _onlineValidation; }
        }

        /// <summary>
        /// Dispose the online validator.
        /// </summary>
        public void CloseOnlineValidator()
        {
            if (_onlineValidation != null)
            {
                _onlineValidation.Dispose();
                _onlineValidation = null;
            }
        }

        public IDrive Drive
        {
            get { return _drive; }
        }

        /// <summary>
        /// Same as the other overload, but reads both resolver settings from the dialog context.
        /// Calling either overload again replaces the previous resolver.
        /// </summary>
        public void InitialiseResolver(IOnlineResolverDialogContext onlineResolverDialogContext)
        {           
            Logger.Info("Creating online resolver");

            _onlineResolver = new OnlineResolver(this.OnlineValidator, onlineResolverDialogContext.WillUpdateOfflineVersion,
                onlineResolverDialogContext.OnlineResolutionForMode);
        }

        public void InitialiseResolver(bool willUpdateOfflineVersion, OnlineResolutionForMode onlineResolutionForMode)
        {
            Logger.Info("Creating online resolver");

            _onlineResolver = new OnlineResolver(this.OnlineValidator, willUpdateOfflineVersion, onlineResolutionForMode);
        }

        public void Activate()
        {
            Logger.Info("Taking drive online");

            // Every early return below passes through the finally block, so the wait cursor cannot
            // be left on.
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // Clone the current offline drive to keep the original the same & updated
                try
                {
                    _clonedOfflineDrive = CreateDriveClone();
                }
                catch (Exception e)
                {
                    string s = SR.OnlineActivatorFailedCloneError + e.Message;

                    Logger.Warn(s);

                    MessageDialog.Error(s, SR.OnlineActivatorConnectErrorTitle, null);

                    return;
                }

                Logger.Debug("Creating online connection");

                // This call and the cast sit outside the inner try, so an exception from either
                // escapes Activate instead of producing a dialog.
                IConnection connection = _connectionManager.GetConnection(((IConnectionSettingsProvider)_drive).Settings, InitialConnectionState.Online, ConnectionOptions.None);

                try
                {
                    // Each check throws so that all failure paths share one catch, which shows the
                    // message and reverts the drive.
                    if (connection == null || !connection.IsOnline)
                    {
                        Logger.Error("Online connection failed to go online.");

                        throw new InvalidOperationException(OnlineValidation.FinalConnectionFailedCommsLost);
                    }

                    Logger.Debug("Saving cloned offline drive to drive");
                    // The clone is attached before the value providers change, so the catch block
                    // can fall back to the clone's value provider.
                    _drive.OfflineDrive = _clonedOfflineDrive;

                    Logger.Debug("Detaching current value providers");
                    _drive.DetachValueProviders(false);

                    Logger.Debug("Opening drive and options with online value provider");
                    _drive.OpenValueProvider(connection);

                    // A drive that opened but did not reach Online, or that failed identification,
                    // is treated like a failed connection.
                    if (!_drive.OnlineState.Equals(OnlineState.Online))
                    {
                        Logger.Error("Drive state expected to be online");

                        throw new InvalidOperationException(OnlineValidation.DeviceOnlineStateNotValid);
                    }

                    if (_drive.ConfigurationState == ConfigurationState.FailedIdentification)
                    {
                        Logger.Error("Device configuration state is FailedIdentification");

                        throw new InvalidOperationException(OnlineValidation.DeviceFailedIdentification);
                    }

                    // Rechecked after the drive opens because the connection can drop while the
                    // value provider is being opened.
                    if (connection.Status == ConnectionStatus.Offline)
                    {
                        Logger.Error("Online connection failed to go online.");

                        throw new InvalidOperationException(OnlineValidation.FinalConnectionFailedCommsLost);
                    }
                }
                catch (Exception e)
                {
                    // The exception text follows the fixed message after one blank line.
                    string s = OnlineValidation.FailedToOpenConnection + Environment.NewLine + Environment.NewLine + e.Message;

                    Logger.Warn(s);

                    MessageDialog.Error(s, OnlineValidation.CannotTakeDriveOnline, null);

                    // The revert runs only if the drive left Offline, for example when
                    // OpenValueProvider ran before a later check failed.
                    if (_drive.OnlineState != OnlineState.Offline)
                    {
                        Logger.Debug("Opening drive with offline value provider");
                        _drive.OpenValueProvider(_clonedOfflineDrive.ValueProvider);

                        if (!_drive.OnlineState.Equals(OnlineState.Offline))
                        {
                            Logger.Warn("Drive expected to be offline");
                        }
                    }

                    // Discards the clone attached earlier; otherwise the drive keeps an unused
                    // offline copy after a failed attempt. The clone shares the drive's value
                    // provider, so, as going offline does, it is detached from it before it is
                    // disposed and the drive keeps reading through it.
                    if (_drive.OfflineDrive != null)
                    {
                        _drive.OfflineDrive.DetachValueProvider();
                        _drive.OfflineDrive.Dispose();
                        _drive.OfflineDrive = null;
                    }

                    return;
                }

                // An optional service. When it is not registered, reconciliation is skipped
                // without error.
                var customMenuReconciler = IoC.TryGetInstance<ICustomMenuReconciler>();

                if (customMenuReconciler != null)
                {
                    customMenuReconciler.Reconcile(_drive, _drive);
                }

                // On failure the drive stays online with the clone attached; the user sees only a
                // warning.
                if (!ResolveDifferences())
                {
                    string s = OnlineValidation.FailedToResolveDiffs;

                    Logger.Warn(s);

                    MessageDialog.Warning(s, OnlineValidation.Warning, null);
                    return;
                }

                Logger.Info("Finished taking drive online");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// A null resolver means neither InitialiseResolver overload was called. In that case the
        /// method reports success without comparing anything.
        /// </summary>
        private bool ResolveDifferences()
        {
            if (_onlineResolver == null)
            {
                Logger.Info("No differences to resolve");
                return true;
            }

            return _onlineResolver.Resolve(_drive, _clonedOfflineDrive);
        }

        private IDrive CreateDriveClone()
        {
            Logger.Info("Creating drive clone");
            return (_drive.Clone(true));
        }
    }
}
