/*
 * Lists the available drive modes and changes the mode. It signals the change through a plain
 * DriveModeChanging event and a typed completion event, and exposes an in-progress flag with
 * property change notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.Shared.Events;

namespace FenveZa.GuidedSetup.Shared.Services.DriveModeService
{
    /// <summary>
    /// Interface for handling the drive state with the drive.
    /// </summary>
    public interface IDriveModeService : INotifyPropertyChanged
    {
        event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;

        event EventHandler DriveModeChanging;

        IEnumerable<DriveModes> AvailableDriveModes { get; }

        void ChangeDriveMode(DriveModes driveMode);

        bool DriveModeChangeInProgress { get; }
    }
}
