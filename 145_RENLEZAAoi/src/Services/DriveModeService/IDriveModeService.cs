/*
 * Lists the drive modes on offer and starts a change to a chosen mode. The change shows up through
 * a DriveModeChanging event, an in-progress flag that notifies on change, and a
 * DriveModeChangeCompleted event carrying its own event args.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RENLEZA.Aoi.Events;
using FenveZa.Common.Devices;

namespace RENLEZA.Aoi.Services.DriveModeService
{
    public interface IDriveModeService : INotifyPropertyChanged
    {
        IEnumerable<DriveModes> AvailableDriveModes { get; }

        void ChangeDriveMode(DriveModes driveMode);

        bool DriveModeChangeInProgress { get; }

        event EventHandler DriveModeChanging;

        event EventHandler<DriveModeChangeCompletedEventArgs> DriveModeChangeCompleted;
    }
}
