/*
 * A project overview command that changes the online state of several drives at once; the
 * constructor flag fixes the direction for each instance. DetermineInclusion filters each drive
 * and gives a reason for any drive it leaves out. PerformAction returns a deferred action for one
 * drive, which calls the online manager. The command is offered whether or not the drives are
 * online.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Core;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.MultiDeviceCommands
{
    /// <summary>
    /// Takes each selected drive online (or, for false, offline) through the multi-device dialog.
    /// </summary>
    public class GoOnlineProjectCommand : ProjectBaseCommand
    {
        private readonly bool _goOnline;

        public GoOnlineProjectCommand(bool goOnline)
        {
            _goOnline = goOnline;
        }

        public override string Name => _goOnline ? SR.StatusObjectOnline : SR.StatusObjectOffline;

        public override string ToolTip => SR.GoOnlineMultiCmdTooltip;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenProjectOverviewCommand.png");

        public override bool OnlineOnlyCommand => false;

        /// <summary>
        /// A drive already in the wanted state is skipped; going online also needs comms.
        /// </summary>
        public override bool DetermineInclusion(DriveOverview driveOverview, out string reason)
        {
            reason = string.Empty;
            var drive = driveOverview.ProjectDrive;
            // Checked first, so a drive that is already online is reported as such even when it
            // has no comms.
            if (drive.IsOnline == _goOnline)
            {
                reason = string.Format(_goOnline ? SR.GoOnlineMultiCmd_AlreadyOnline : SR.GoOnlineMultiCmd_AlreadyOffline, drive.DisplayNameWithAddress);
                return false;
            }

            // Comms are checked only when going online; going offline has no comms check.
            if (_goOnline && !driveOverview.DriveConnection.HasActiveComms)
            {
                reason = string.Format(SR.GoOnlineMultiCmd_NoComms, drive.DisplayNameWithAddress);
                return false;
            }

            return true;
        }

        public override Func<bool> PerformAction(object projectObject)
        {
            // The drive and the online manager are taken now, but the change only happens when the
            // returned function runs. An object that is not a DriveOverview gives a function that
            // returns false without calling the manager.
            var drive = (projectObject as DriveOverview)?.ProjectDrive;
            var onlineManager = IoC.GetInstance<IOnlineManager>();
            return () => drive != null && (_goOnline
                ? onlineManager.SetDriveOnline(drive)
                : onlineManager.SetDriveOffline(drive, DriveOfflineOptions.Default));
        }
    }
}
