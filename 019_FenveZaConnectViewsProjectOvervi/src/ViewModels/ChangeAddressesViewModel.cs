using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connect.Views.ProjectOverview.Controls;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Input;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    /// <summary>
    /// Picks the ethernet or serial addresses view model for the dialog and runs or cancels the
    /// update over all project drives.
    /// </summary>
    public class ChangeAddressesViewModel : ViewModelBase
    {
        public event EventHandler DialogClosing;

        #region Member variables..
        private readonly EthernetAddressesViewModel _ethernetAddressesViewModel;
        private readonly SerialAddressesViewModel _serialAddressesViewModel;
        private IAddressesViewModel _addressesViewModel;
        private bool _isUpdating;
        #endregion

        #region Constructors..
        internal ChangeAddressesViewModel(ProjectOverviewViewModel mainViewModel)
        {
            OkCommand = new DelegateCommand(Ok, CanOk);
            CancelCommand = new DelegateCommand(Cancel);

            List<DriveUpdater> driveUpdaters = new List<DriveUpdater>();
            foreach (DriveOverview driveOverview in mainViewModel.DriveOverviews)
            {
                DriveUpdater driveUpdater = new DriveUpdater(driveOverview);
                driveUpdaters.Add(driveUpdater);
            }
            // Both protocol view models get the full list; each keeps only the drives matching its
            // own protocol.
            DriveUpdater[] allDriveUpdaters = driveUpdaters.ToArray();

            _ethernetAddressesViewModel = new EthernetAddressesViewModel(allDriveUpdaters);
            _serialAddressesViewModel = new SerialAddressesViewModel(allDriveUpdaters);

            bool hasEthernetDrives = _ethernetAddressesViewModel.DriveUpdaters.Any();
            bool hasSerialDrives = _serialAddressesViewModel.DriveUpdaters.Any();

            // Ethernet wins when present; with no ethernet drives the serial view is shown even if
            // it has no drives either.
            if (hasEthernetDrives)
            {
                IsEthernet = true;
            }
            else
            {
                IsSerial = true;
            }
            HasBothProtocols = hasEthernetDrives && hasSerialDrives;

        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets whether the drives we are currently communicating with have ethernet addresses.
        /// </summary>
        /// <remarks>
        /// This also controls whether we are showing the ethernet addresses or the serial addresses on this dialog.
        /// Note that theoretically you could have a mixture of ethernet and serial drives in the project,
        /// in which case it doesn't really make sense for this property to be scoped to a particular
        /// drive object, but in practice such a scenario is extremely unlikely, so we will not worry
        /// about it.
        /// </remarks>
        public bool IsEthernet
        {
            // True only while the ethernet view model is the selected one; setting false does
            // nothing, the radio buttons clear it by setting the other.
            get { return _addressesViewModel == _ethernetAddressesViewModel; }
            set
            {
                if (value)
                {
                    AddressesViewModel = _ethernetAddressesViewModel;
                }
            }
        }

        /// <summary>
        /// Gets whether the drives we are currently communicating with have serial addresses.
        /// </summary>
        /// <remarks>
        /// This also controls whether we are showing the ethernet addresses or the serial addresses on this dialog.
        /// Note that theoretically you could have a mixture of ethernet and serial drives in the project,
        /// in which case it doesn't really make sense for this property to be scoped to a particular
        /// drive object, but in practice such a scenario is extremely unlikely, so we will not worry
        /// about it.
        /// </remarks>
        public bool IsSerial
        {
            get { return _addressesViewModel == _serialAddressesViewModel; }
            set
            {
                if (value)
                {
                    AddressesViewModel = _serialAddressesViewModel;
                }
            }
        }

        /// <summary>
        /// Gets the ethernet or serial addresses view model.
        /// </summary>
        public IAddressesViewModel AddressesViewModel
        {
            get { return _addressesViewModel; }
            set
            {
                if (_addressesViewModel != value)
                {
                    _addressesViewModel = value;
                    // The two protocol flags are derived from this field, so they are raised with
                    // it to keep both radio buttons in step.
                    RaisePropertyChanged("AddressesViewModel");
                    RaisePropertyChanged("IsEthernet");
                    RaisePropertyChanged("IsSerial");
                }
            }
        }

        /// <summary>
        /// Gets whether the project contains a mixture of ethernet and serial drives.
        /// </summary>
        public bool HasBothProtocols { get; private set; }

        /// <summary>
        /// Gets the OK command.
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets whether the updating is in progress.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return _isUpdating;
            }

            private set
            {
                if (_isUpdating != value)
                {
                    _isUpdating = value;
                    RaisePropertyChanged("IsUpdating");
                }
            }
        }
        #endregion

        #region Private methods
        private bool CanOk()
        {
            // OK needs a prefix to apply and is blocked while an update is running.
            return (AddressesViewModel != null && AddressesViewModel.HasUpdateAddressPrefix) && !IsUpdating;
        }

        /// <summary>
        /// UpdateDrives runs on the UI thread and pumps the dispatcher per drive, so Cancel can be
        /// clicked during it and sets IsClosing to stop the loop.
        /// </summary>
        private void Ok()
        {
            // Raise IsUpdating to True to show the progress indicator.
            IsUpdating = true;

            // Make sure the addresses view model reflects that we are not closing the dialog early.
            AddressesViewModel.IsClosing = false;

            // Update the drives.
            AddressesViewModel.UpdateDrives();

            // Set IsUpdating to False to hide the progress indicator.
            IsUpdating = false;

            // Close the dialog.
            CloseDialog();
        }

        /// <summary>
        /// Setting IsClosing lets a running UpdateDrives loop stop before its next drive.
        /// </summary>
        private void Cancel()
        {
            // Make sure the addresses view model reflects that we have cancelled.
            AddressesViewModel.IsClosing = true;

            // Close the dialog.
            CloseDialog();
        }

        private void CloseDialog()
        {
            if (DialogClosing != null)
            {
                DialogClosing(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
