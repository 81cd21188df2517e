/*
 * Exposes whether a drive device is online as a bindable property. Initialise stores the device
 * and subscribes to its online-state changes, and each change raises a property-changed
 * notification for IsDriveOnline so bound views re-read it.
 */
using System;
using System.Linq.Expressions;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Drive
{
    public class OnlineStateManager : ViewModelBase
    {
        private IDevice _drive;

        public Boolean IsDriveOnline
        {
            // Reads false until Initialise has stored a device.
            get { return _drive != null && _drive.OnlineState == OnlineState.Online; }
        }

        internal OnlineStateManager()
        {
        }
        
        internal void Initialise(IDevice drive)
        {
            Requires.NotNull(drive, "drive");

            _drive = drive;
            _drive.OnlineStateChanged += OnViewData_OnlineStateChanged;
        }

        private void OnViewData_OnlineStateChanged(object sender, OnlineState state)
        {
            RaisePropertyChanged(() => IsDriveOnline);
        }
    }
}
