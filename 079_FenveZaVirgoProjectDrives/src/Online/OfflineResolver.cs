/*
 * Reconciles an offline copy of a drive with its online counterpart. The mode and region are
 * copied from the online device to the offline one, then the parameter values and captions are
 * reconciled, and the user-modified flags on both drives are cleared. Resolve stores both devices
 * in fields that the private steps read, so those steps only have valid input after Resolve has
 * set them. Any exception stops the sequence where it is and yields false instead of propagating.
 */
using System;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Telemetry;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using System.ComponentModel.Composition;
using static FenveZa.Virgo.ProjectActivity.Drives.Online.IOfflineParameterResolver;

namespace FenveZa.Virgo.Project.Drives.Online
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so the drive fields set by one
    /// Resolve call are not seen by another consumer.
    /// </summary>
    [Export(typeof(IOfflineParameterResolver))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class OfflineResolver : IOfflineParameterResolver
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private IDevice _onlineDrive;
        private IDevice _offlineDrive;

        public bool Resolve(IDevice onlineDrive, IDevice offlineDrive)
        {
            Requires.NotNull(onlineDrive, "onlineDrive");
            Requires.NotNull(offlineDrive, "offlineDrive");

            Logger.Info("Resolving differences between online drive and offline drive");

            // A later call overwrites these fields, so one instance handles one drive pair at a
            // time.
            _onlineDrive = onlineDrive;
            _offlineDrive = offlineDrive;

            try
            {
                // The mode is synchronized before the values and captions are compared, because
                // the value and caption steps run against whatever mode the offline drive has at
                // that point.
                ResolveMode();
                ResolveParameterValues();
                ResolveParameterCaptions();

                (onlineDrive as IDrive)?.ResetModifiedByUserAll();
                (offlineDrive as IDrive)?.ResetModifiedByUserAll();

                return true;
            }
            catch (Exception e)
            {
                // Steps that completed before the exception are not undone, so the offline drive
                // can be left partly updated while the caller sees false.
                Logger.Warn("Failed to resolve differences: {0}", e.Message);
                return false;
            }
        }

        private void ResolveMode()
        {
            // When the modes are equal, nothing is changed and no telemetry is recorded.
            if (!_onlineDrive.Mode.Equals(_offlineDrive.Mode))
            {
                TelemetryProvider.AddEvent("OfflineResolver", $"Chaning mode - Online={_onlineDrive.Mode} Offline={_offlineDrive.Mode}");
                Logger.Info("Changing offline mode");
                CopyModeAndRegion(_onlineDrive, _offlineDrive); // Must be done first to get the correct drive map
            }
        }

        private static void CopyModeAndRegion(IDevice sourceDrive, IDevice targetDrive)
        {
            Logger.Info("Changing drive mode to {0}", sourceDrive.Mode.Caption);
            // The region travels with the mode, and the mode is applied at drive scope.
            targetDrive.SetMode(sourceDrive.Mode, sourceDrive.Region, DefaultScope.Drive);
        }

        private void ResolveParameterValues()
        {
            var copyValues = new OfflineValueResolver(_onlineDrive, _offlineDrive);
            copyValues.CopyChangedValues();
        }

        private void ResolveParameterCaptions()
        {
            var copyCaptions = new OfflineCaptionResolver(_onlineDrive, _offlineDrive);
            copyCaptions.CopyChangedCaptions();
        }
    }
}
