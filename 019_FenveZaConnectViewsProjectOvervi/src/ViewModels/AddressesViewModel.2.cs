using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using NLog;
using System.Linq;
using System.Windows.Threading;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    /// <summary>
    /// T is the prefix type for one protocol; an instance only ever holds the drives of that
    /// protocol.
    /// </summary>
    public abstract class AddressesViewModel<T> : ViewModelBase, IAddressesViewModel
        where T : AddressPrefix
    {
        #region Member variables..
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private T _updateAddressPrefix;

        private string _progressMessage;
        #endregion

        #region Abstract properties and methods..
        /// <summary>
        /// Gets whether this instance is for ethernet drives or not.
        /// </summary>
        public abstract bool IsEthernet { get; }

        /// <summary>
        /// Gets the help description for the drive prefix.
        /// </summary>
        public abstract string PrefixHelp { get; }

        /// <summary>
        /// Gets the address description that is used when logging.
        /// </summary>
        internal abstract string LogDescription { get; }

        /// <summary>
        /// Finds the Common address prefix.
        /// </summary>
        internal abstract T FindCommonAddressPrefix();
        #endregion

        #region Constructor..
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressesViewModel{T}"/> class.
        /// </summary>
        /// <param name="driveUpdaters">The drive updaters.</param>
        protected AddressesViewModel(DriveUpdater[] driveUpdaters)
        {
            // Calls the abstract IsEthernet from the base constructor, so overrides must not rely
            // on derived-class fields.
            DriveUpdaters = driveUpdaters.Where(u => u.IsEthernet == this.IsEthernet).ToArray();
            // Runs last so that DriveUpdaters is already filtered when the common prefix is worked
            // out.
            DefineAddressPrefixes();
        }
        #endregion

        #region Public properties..
        /// <summary>
        /// Gets the common address prefix.
        /// </summary>
        public T CommonAddressPrefix { get; protected set; }

        /// <summary>
        /// Gets or sets the update address prefix.
        /// </summary>
        public T UpdateAddressPrefix
        {
            get
            {
                return _updateAddressPrefix;
            }
            set
            {
                if (_updateAddressPrefix != value)
                {
                    _updateAddressPrefix = value;
                    RaisePropertyChanged("UpdateAddressPrefix");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is an update address prefix.
        /// </summary>
        public bool HasUpdateAddressPrefix
        {
            get
            {
                return UpdateAddressPrefix != null;
            }
        }

        /// <summary>
        /// Gets the progress message.
        /// </summary>
        /// <value>
        /// The progress message.
        /// </value>
        public string ProgressMessage
        {
            get
            {
                return this._progressMessage;
            }

            private set
            {
                if (this._progressMessage != value)
                {
                    this._progressMessage = value;
                    this.RaisePropertyChanged("ProgressMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is closing.
        /// </summary>
        public bool IsClosing { get; set; }
        #endregion

        #region Public methods..
        /// <summary>
        /// Updates the drives.
        /// </summary>
        public void UpdateDrives()
        {
            if (UpdateAddressPrefix == null)
            {
                Logger.Warn("Failed to update comms addresses because there is no update prefix defined.");
                return;
            }
            
            Logger.Info(
                string.Format(
                    "Updating all {0} comms addresses to match {1}.",
                    LogDescription,
                    UpdateAddressPrefix));

            int updatedDriveCount = 0;

            foreach (DriveUpdater driveUpdater in DriveUpdaters)
            {
                // Checked before each drive, so a drive already started is finished and later ones
                // are skipped.
                if (IsClosing)
                {
                    Logger.Info(
                        string.Format(
                            "Abandoned update of comms addresses after only {0} of {1} drives were processed.",
                            updatedDriveCount, 
                            DriveUpdaters.Length));

                    break;
                }

                // Counted before the update so the message reads e.g. "1 of 5" while the first
                // drive is in progress.
                updatedDriveCount++;
                
                ProgressMessage = string.Format(
                    Strings.SR.ChangeCommsAddresses_ProgressMessage, 
                    updatedDriveCount,
                    DriveUpdaters.Length);

                Logger.Debug(ProgressMessage);

                // Lower the priority to allow the dispatcher to process other inputs.
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new System.Action(() => { }));

                // Now update the drive.
                driveUpdater.Update(UpdateAddressPrefix);
            }

            // Reset the progress message.
            ProgressMessage = null;
        }
        #endregion

        #region Internal methods..
        internal T ChooseInitialUpdateAddressPrefix()
        {
            // A clone, so edits to the update prefix leave the common prefix unchanged; null when
            // the drives share no prefix.
            return CommonAddressPrefix == null ? null : this.CommonAddressPrefix.Clone() as T;
        }
        #endregion

        #region Private methods..

        /// <summary>
        /// Populates the address prefixes.
        /// </summary>
        private void DefineAddressPrefixes()
        {
            // With no drives of this protocol both prefixes stay null, and CanOk then keeps OK
            // disabled.
            if (DriveUpdaters.Length == 0)
            {
                return;
            }

            CommonAddressPrefix = FindCommonAddressPrefix();

            UpdateAddressPrefix = ChooseInitialUpdateAddressPrefix();
        }
        #endregion

        #region Internal properties..
        /// <summary>
        /// Gets the drive updaters.
        /// </summary>
        internal DriveUpdater[] DriveUpdaters { get; private set; }
        #endregion
    }
}
