/*
 * Moves project drives between online and offline states. SetDriveOnline takes a mismatch
 * behaviour and options, which default to PromptUser and Default, and an overload adds an explicit
 * DeviceDifferenceInfo, the type GetMismatches returns for a drive. Listeners hear of completed
 * online transitions and of offline transition requests through the two events.
 */
using System;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Drives.Events;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    public interface IOnlineManager
    {
        #region Events

        event EventHandler<OnlineTransitionEventArgs> OnlineTransitionCompleted;

        event EventHandler<OfflineTransitionRequestedEventArgs> OfflineTransitionRequested;

        #endregion       

        #region Methods

        bool SetDriveOnline(IDrive drive, MismatchBehaviour mismatchBehaviour = MismatchBehaviour.PromptUser, DriveOnlineOptions options = DriveOnlineOptions.Default);

        bool SetDriveOnline(IDrive drive, MismatchBehaviour mismatchBehaviour, DriveOnlineOptions options, DeviceDifferenceInfo deviceDifferenceInfo);

        bool SetDriveOffline(IDrive drive, DriveOfflineOptions options);

        DeviceDifferenceInfo GetMismatches(IDrive drive);
        #endregion
    }
}
