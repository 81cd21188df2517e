using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using DriveUpdater = FenveZa.Connect.Views.ProjectOverview.Addresses.DriveUpdater;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    /// <summary>
    /// The UI uses <see cref="IAddressesViewModel"/> rather than this class, so that most of the argument
    /// types can be declared as the non-generic <see cref="AddressPrefix"/>.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class AddressesViewModel<T> : ViewModelBase, IAddressesViewModel where T : AddressPrefix
    {
        private T _updateAddressPrefix;
        private string _progressMessage;

        /// <summary>
        /// When true, we work with Ethernet addresses; when false, we work with Serial.
        /// </summary>
        public abstract bool IsEthernet { get; }

        /// <summary>
        /// Use the appropriate command to describe what the prefix means to update all drives.
        /// </summary>
        public abstract string PrefixHelp { get; }

        /// <summary>
        /// Description to pass to the logger.
        /// </summary>
        internal abstract string LogDescription { get; }

        /// <summary>
        /// Subclasses have the specialised knowledge to compare their types of addresses.
        /// </summary>
        internal abstract T FindCommonAddressPrefix();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="driveUpdaters">Include only the updaters for the appropriate protocol.</param>
        protected AddressesViewModel(DriveUpdater[] driveUpdaters)
        {
            // IsEthernet is read here, before any derived constructor body runs. Its override, and
            // FindCommonAddressPrefix, must not depend on state set by the derived constructor.
            DriveUpdaters = driveUpdaters.Where(u => u.IsEthernet == IsEthernet).ToArray();
            DefineAddressPrefixes();
        }

        /// <summary>
        /// The address prefix that is common to all drives, or more precisely null if there's no common value.
        /// </summary>
        public T CommonAddressPrefix { get; protected set; }

        /// <summary>
        /// If the user has entered an acceptable value for the new address prefix, this is what we will
        /// instruct the devices to use; otherwise, it is null and means we cannot update the addresses.
        /// </summary>
        public T UpdateAddressPrefix
        {
            get { return _updateAddressPrefix; }
            set
            {
                // The comparison is by reference, so assigning a distinct but equal prefix object
                // still raises PropertyChanged.
                if (_updateAddressPrefix != value)
                {
                    _updateAddressPrefix = value;
                    RaisePropertyChanged(nameof(UpdateAddressPrefix));
                }
            }
        }

        /// <summary>
        /// True when there is an update prefix to apply.
        /// </summary>
        public bool HasUpdateAddressPrefix => UpdateAddressPrefix != null;

        /// <summary>
        /// While the drives are being updated, this description appears under the progress bar.
        /// </summary>
        public string ProgressMessage
        {
            get { return _progressMessage; }
            private set
            {
                if (_progressMessage != value)
                {
                    _progressMessage = value;
                    RaisePropertyChanged(nameof(ProgressMessage));
                }
            }
        }

        /// <summary>
        /// True if the user has clicked Cancel rather than OK. Used to abort <see cref="UpdateDrives"/>.
        /// </summary>
        public bool IsClosing { get; set; }

        /// <summary>
        /// Child view-models that can be passed as a batch to the drive update service.
        /// </summary>
        internal DriveUpdater[] DriveUpdaters { get; }

        /// <summary>
        /// Instruct the device to update all given drives to use the same prefix.
        /// </summary>
        public void UpdateDrives()
        {
            if (UpdateAddressPrefix == null)
            {
                Logger.Warn("Failed to update comms addresses because there is no update prefix defined.");
                return;
            }

            Logger.Info($"Updating all {LogDescription} comms addresses to match {UpdateAddressPrefix}.");
            int processedCount = 0;
            // Drives are processed one at a time on the calling thread. Example: with three drives
            // the messages read 1 of 3, 2 of 3 and 3 of 3.
            foreach (DriveUpdater driveUpdater in DriveUpdaters)
            {
                // IsClosing is checked only between drives, so a drive already being updated is
                // always finished. Cancelling after the second of three logs "2 of 3".
                if (IsClosing)
                {
                    Logger.Info($"Abandoned update of comms addresses after only {processedCount} of {DriveUpdaters.Length} drives were processed.");
                    break;
                }

                // The count is incremented before the message, so it names the drive about to be
                // updated.
                ++processedCount;
                ProgressMessage = string.Format(SR.ChangeCommsAddresses_ProgressMessage, processedCount, DriveUpdaters.Length);
                Logger.Debug(ProgressMessage);
                // Invoking an empty action at Background priority blocks until all higher-priority
                // work has run, including rendering and input. This is what lets the progress
                // message appear and lets a Cancel click set IsClosing mid-loop.
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new System.Action(() => { /* Update the UI to show the progress message */ }));
                driveUpdater.Update(UpdateAddressPrefix);
            }
            // Clearing the message hides the progress text once the loop ends, whether it finished
            // or was abandoned.
            ProgressMessage = null;
        }

        /// <summary>
        /// Choose the "best" address prefix to use when we have finished entering and then click the OK button.
        /// </summary>
        internal T ChooseInitialUpdateAddressPrefix()
        {
            // CommonAddressPrefix is null when the drives disagree, and then no initial update
            // prefix is offered.
            return CommonAddressPrefix?.Clone() as T;
        }

        private void DefineAddressPrefixes()
        {
            // With no drives for this protocol both prefixes stay null, so the OK button stays
            // disabled.
            if (DriveUpdaters.Length != 0)
            {
                CommonAddressPrefix = FindCommonAddressPrefix();
                UpdateAddressPrefix = ChooseInitialUpdateAddressPrefix();
            }
        }

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// View-model for the dialog.
    /// </summary>
    public class ChangeAddressesViewModel : ViewModelBase
    {
        private readonly EthernetAddressesViewModel _ethernetAddressesViewModel;
        private readonly SerialAddressesViewModel _serialAddressesViewModel;
        private IAddressesViewModel _addressesViewModel;
        private bool _isUpdating;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal ChangeAddressesViewModel(ProjectOverviewViewModel mainViewModel)
        {
            OkCommand = new Common.Utils.MVVM.Commands.DelegateCommand(Ok, CanOk);
            CancelCommand = new Common.Utils.MVVM.Commands.DelegateCommand(Cancel);

            // One set of updaters is shared. Each protocol view-model keeps only the updaters
            // matching its own protocol.
            var driveUpdaters = mainViewModel.DriveOverviews.Select(driveOverview => new DriveUpdater(driveOverview)).ToArray();
            _ethernetAddressesViewModel = new EthernetAddressesViewModel(driveUpdaters);
            _serialAddressesViewModel = new SerialAddressesViewModel(driveUpdaters);
            bool hasEthernetAddresses = _ethernetAddressesViewModel.DriveUpdaters.Any();
            bool hasSerialAddresses = _serialAddressesViewModel.DriveUpdaters.Any();
            // Ethernet is preferred whenever any drive uses it. With no drives at all Serial is
            // selected, with empty updater lists.
            if (hasEthernetAddresses)
            {
                IsEthernet = true;
            }
            else
            {
                IsSerial = true;
            }

            HasBothProtocols = hasEthernetAddresses && hasSerialAddresses;
        }

        /// <summary>
        /// Whether we are working with Ethernet connections.
        /// </summary>
        public bool IsEthernet
        {
            get { return _addressesViewModel == _ethernetAddressesViewModel; }
            // A false value is ignored. Switching protocol happens only when the other property is
            // set to true, so unchecking one radio button cannot leave neither selected.
            set { if (value) AddressesViewModel = _ethernetAddressesViewModel; }
        }

        /// <summary>
        /// Whether we are working with Serial connections.
        /// </summary>
        public bool IsSerial
        {
            get { return _addressesViewModel == _serialAddressesViewModel; }
            set { if (value) AddressesViewModel = _serialAddressesViewModel; }
        }

        /// <summary>
        /// The services for either Ethernet or Serial addresses.
        /// </summary>
        public IAddressesViewModel AddressesViewModel
        {
            get { return _addressesViewModel; }
            set
            {
                if (_addressesViewModel != value)
                {
                    _addressesViewModel = value;
                    RaisePropertyChanged(nameof(AddressesViewModel));
                    // IsEthernet and IsSerial are derived from the selected view-model, so they
                    // are re-raised whenever it changes.
                    RaisePropertyChanged(nameof(IsEthernet));
                    RaisePropertyChanged(nameof(IsSerial));
                }
            }
        }

        /// <summary>
        /// True when drives with both protocols are loaded.
        /// </summary>
        public bool HasBothProtocols { get; }

        /// <summary>
        /// Click the OK button.
        /// </summary>
        public ICommand OkCommand { get; }

        /// <summary>
        /// Click the Cancel button.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// This property is set for the duration of <see cref="IAddressesViewModel.UpdateDrives"/>.
        /// This is required to update the user-interface to show the first progress message,
        /// and block all controls from being used while an update is running.
        /// </summary>
        public bool IsUpdating
        {
            get { return _isUpdating; }
            private set
            {
                if (_isUpdating != value)
                {
                    _isUpdating = value;
                    RaisePropertyChanged(nameof(IsUpdating));
                }
            }
        }

        private bool CanOk()
        {
            // OK needs a usable prefix and no update already in progress.
            return (AddressesViewModel?.HasUpdateAddressPrefix ?? false) && !IsUpdating;
        }

        private void Ok()
        {
            // IsUpdating must be true before UpdateDrives starts. The dispatcher pump inside the
            // loop is the only chance for the UI to render the busy state.
            IsUpdating = true;
            // This resets any earlier Cancel so the new update is not abandoned at the first
            // drive.
            AddressesViewModel.IsClosing = false;
            AddressesViewModel.UpdateDrives();
            IsUpdating = false;
            CloseDialog();
        }

        private void Cancel()
        {
            // Setting IsClosing makes a running UpdateDrives stop before its next drive.
            AddressesViewModel.IsClosing = true;
            CloseDialog();
        }

        private void CloseDialog()
        {
            DialogClosing?.Invoke(this, System.EventArgs.Empty);
        }

        public event System.EventHandler DialogClosing;
    }
}
