/*
 * Wraps one discovered drive as a bindable list item: display properties such as status image,
 * name, group title and address are recomputed from the wrapped drive on every read. The
 * constructor fills MEF imports and subscribes to the drive's update event, and each update
 * re-raises GroupTitle so grouped views can re-sort. Commands are built fresh on each property
 * read and hand work to the discovery service, the drive properties dialog, or a command looked up
 * by key in the imported command manager. Favourite toggling also writes back to the drive's
 * discovery status and tells NavigationDriveUpdated listeners.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.CommsServer;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Services.Discovery;
using FenveZa.Comms.UI.Views;
using System.Globalization;

namespace FenveZa.Comms.UI.DriveModels
{
    public class DriveItem : ViewModelBase
    {
        /// <summary>
        /// Chooses which key GroupTitle returns; set through SortByType so the change is announced.
        /// </summary>
        private SortBy _sortByType;
        private bool _isSelected;
        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor; LaunchFirmwareTransferTool checks it
        /// for null before use.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private ICommandManager _commandManager;
        /// <summary>
        /// Holds the context from the most recent firmware tool launch and is replaced on each
        /// launch.
        /// </summary>
        private CommandContext _commandContext;

        /// <summary>
        /// Assigned only in the constructor; every getter and command below reads through it.
        /// </summary>
        public IDiscoveredAndMonitoredDrive DiscoveredAndMonitoredDrive { get; private set; }

#pragma warning disable 1591
        /// <summary>
        /// Maps the drive's current status to a pack URI for its icon. BootLoader shows the
        /// no-state image, and any status not listed falls back to the same image as Ready.
        /// </summary>
        public System.Uri DriveStatusImage
        {
            get
            {
                FenveZa.Services.Discovery.DeviceStatus deviceStatus = DiscoveredAndMonitoredDrive.DeviceStatus;

                switch (deviceStatus)
                {
                    case DeviceStatus.Unsupported:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-unsupported-64.png");
                    case DeviceStatus.BootLoader:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-NoState.png");
                    case DeviceStatus.NoComms:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-nocomms-64.png");
                    case DeviceStatus.Inhibited:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-inhibit-red-64.png");
                    case DeviceStatus.Ready:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-ready.png");
                    case DeviceStatus.Stop:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-stop.png");
                    case DeviceStatus.Scan:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-scan-64.png");
                    case DeviceStatus.Run:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-run-64.png");
                    case DeviceStatus.SupplyLoss:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-supply-loss-64.png");
                    case DeviceStatus.Deceleration:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-deceleration-64.png");
                    case DeviceStatus.DcInjection:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-dcInjection-64.png");
                    case DeviceStatus.Position:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-position-64.png");
                    case DeviceStatus.Trip:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-trip-64.png");
                    case DeviceStatus.Off:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-off-64.png");
                    case DeviceStatus.Hand:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-hand-64.png");
                    case DeviceStatus.Auto:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-auto-64.png");
                    case DeviceStatus.Heat:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-heat-64.png");
                    case DeviceStatus.UnderVoltage:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-under-voltage-64.png");
                    default:
                        return PackUriHelper.CreateAssemblyRelativeUri("/Images/drive-state-ready.png");
                }
            }
        }

        /// <summary>
        /// A null name from the drive is shown as the localized unknown-name text.
        /// </summary>
        public string DriveName
        {
            get
            {
                if (DiscoveredAndMonitoredDrive.DriveName == null)
                {
                    return Strings.SR.UnknownDriveName;
                }

                return DiscoveredAndMonitoredDrive.DriveName;
            }
        }

        public bool NoDriveName
        {
            // Compares display text, so this is true both for a null name and for a drive whose
            // real name equals the unknown-name resource.
            get { return (DriveName == Strings.SR.UnknownDriveName); }
        }

        public string DriveTypeAsString
        {
            get
            {
                return DiscoveredAndMonitoredDrive.DriveTypeName;
            }
        }

        /// <summary>
        /// Returns the grouping key for the current sort mode; sort values without a case of their
        /// own group by the status string.
        /// </summary>
        public string GroupTitle
        {
            get
            {
                switch (SortByType)
                {
                    case SortBy.Protocol:

                        // RTU titles append the COM port directly to the RTU text, so drives on
                        // different ports land in separate groups, while all Ethernet drives share
                        // one group.
                        if ((DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.Value) == Protocol.T_PROTOCOL.RTU)
                        {

                            return Strings.SR.RTUString + DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.ComPort;
                            
                        }

                        if ((DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.Value) == Protocol.T_PROTOCOL.ETHERNET)
                        {
                            return Strings.SR.EthernetString;
                        }

                        // Any protocol other than RTU or Ethernet is grouped under the unknown
                        // text.
                        return Strings.SR.UnknownString;

                    case SortBy.DriveType:
                        return DriveTypeAsString;

                    case SortBy.OptionsFitted:
                        // Invariant culture keeps the serial number text, and so the group key,
                        // the same on every locale.
                        return DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.SerialNumber.ToString(CultureInfo.InvariantCulture);

                    default:
                        return DiscoveredAndMonitoredDrive.DeviceStatusAsString;
                }
            }
            
        }

        /// <summary>
        /// RTU addresses are formatted through the COM resource with the port and primary address
        /// as arguments; Ethernet shows only the primary address; any other protocol gives an empty
        /// string.
        /// </summary>
        public string DriveAddressAsString
        {
            get
            {
                var address = "";

                if ((DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.Value) == Protocol.T_PROTOCOL.RTU)
                {
                    address = String.Format(Strings.SR.COMString,
                        DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.ComPort,
                        DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Address.PrimaryAddressAsString);
                }
                else if ((DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.Value) == Protocol.T_PROTOCOL.ETHERNET)
                {
                    address = DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Address.PrimaryAddressAsString;  
                }

                return address;
            }
        }
#pragma warning restore 1591

        public SortBy SortByType { 
            get {return  _sortByType;} 
            set
            {
                _sortByType = value;
                // GroupTitle depends on the sort mode, so bound grouping must re-read it whenever
                // the mode changes.
                RaisePropertyChanged(() => GroupTitle);
            }
        }

        /// <summary>
        /// Starts false and raises no notification itself; SetAsFavouriteExecute announces the
        /// matching FavouriteImage change.
        /// </summary>
        public bool IsFavourite
        {
            get;
            set;
        }

        public Uri FavouriteImage
        {
            get
            {
                if (IsFavourite)
                {
                    return PackUriHelper.CreateAssemblyRelativeUri("/Images/Favourites.png");
                }
                else
                {
                    return PackUriHelper.CreateAssemblyRelativeUri("/Images/FavouritesUnchecked.png");
                }
            }
        }

        public string ProtocolAsString
        {
            get
            {
                // Gives the enum member name of the protocol value.
                return DiscoveredAndMonitoredDrive.CommsDiscoveredDrive.Protocol.Value.ToString();
            }
        }

        //
        // Methods
        //
        public DriveItem(IDiscoveredAndMonitoredDrive drive)
        {
            // Imports must be satisfied first so _commandManager is available to the commands.
            IoC.SatisfyImports(this);
            DiscoveredAndMonitoredDrive = drive;
           // From here the drive holds a reference to this item through the handler.
           DiscoveredAndMonitoredDrive.NotifyUpdateDrive += NavigationDrive_NotifyUpdateDrive;                    
        }        

        public delegate void NotifyUpateEventHandler(object sender, object property);

        /// <summary>
        /// Raised only by SetAsFavouriteExecute, with the property name as the second argument.
        /// </summary>
        public event NotifyUpateEventHandler NavigationDriveUpdated;

        /// <summary>
        /// Each read creates a new command object; nothing is cached between reads.
        /// </summary>
        public ICommand SetAsFavouriteCommand
        {
            get
            {
                DelegateCommand delegateCommand = new DelegateCommand(SetAsFavouriteExecute);
                return delegateCommand;
            }
        }

        public ICommand RemoveDriveCommand
        {
            get {
                DelegateCommand delegateCommand = new DelegateCommand(RemoveDriveExecute);
                return delegateCommand;
            }
        }

        public ICommand IdentifyDeviceCommand
        {
            get
            {
                // The only command here with a CanExecute check, decided by
                // IdentifyCommandEnabled.
                DelegateCommand delegateCommand = new DelegateCommand(IdentifyCommandExecute, IdentifyCommandEnabled);
                return delegateCommand;
            }
        }

        public ICommand UpdateDrivePropertiesCommand
        {
            get
            {
                DelegateCommand delegateCommand = new DelegateCommand(UpdateDrivePropertiesExecute);
                return delegateCommand;
            }
        }

        public ICommand LaunchFirmwareTransferToolCommand
        {
            get
            {
                var delegateCommand = new DelegateCommand(LaunchFirmwareTransferTool);
                return delegateCommand;
            }
        }

        public ICommand UpdateDriveAddressCommand
        {
            get
            {
                var delegateCommand = new DelegateCommand(ModifyDriveIpAddress);
                return delegateCommand;
            }
            
        }

        /// <summary>
        /// Toggles the favourite flag and mirrors it onto the drive: true sets Favourite, false
        /// sets Ignore, whatever the status was before.
        /// </summary>
        internal void SetAsFavouriteExecute()
        {
            IsFavourite = !IsFavourite;
            DiscoveredAndMonitoredDrive.DriveDiscoveredStatus = IsFavourite? DriveDiscoveryStatus.Favourite : DriveDiscoveryStatus.Ignore;
            if (NavigationDriveUpdated != null)
            {
                // Listeners hear of the change before the image notification is raised.
                NavigationDriveUpdated(this, "IsFavourite");
            }
            RaisePropertyChanged(()=>FavouriteImage);
        }
        internal void RemoveDriveExecute()
        {
            // The discovery service is resolved at call time rather than held by the item.
            IDeviceDiscovery discovery = IoC.GetInstance<IDeviceDiscovery>();
            discovery.RemoveDiscoveredDrive(DiscoveredAndMonitoredDrive.CommsDiscoveredDrive);
        }
        
        private void IdentifyCommandExecute()
        {
            IDeviceDiscovery discovery = IoC.GetInstance<IDeviceDiscovery>();            
            discovery.FlashDevice(DiscoveredAndMonitoredDrive.CommsDiscoveredDrive);
        }

        /// <summary>
        /// Enabled whenever the drive has comms. With NoComms it is enabled only for
        /// HostNotTestedOn; for example NoComms with Favourite gives false, and Ready gives true
        /// whatever the discovery status.
        /// </summary>
        private bool IdentifyCommandEnabled()
        {
            if ((DiscoveredAndMonitoredDrive.DeviceStatus != DeviceStatus.NoComms)
                || (DiscoveredAndMonitoredDrive.DriveDiscoveredStatus == DriveDiscoveryStatus.HostNotTestedOn))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        private void UpdateDrivePropertiesExecute()
        {
            var dialog = new DrivePropertiesDialog(DiscoveredAndMonitoredDrive.CommsDiscoveredDrive);            
            // Modal; the call returns only when the dialog closes.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Runs the command registered as FirmwareTransferCommand, passing a context built from
        /// this item and the drive's comms record. It does nothing if the manager was not imported
        /// or the lookup returns null.
        /// </summary>
        private void LaunchFirmwareTransferTool()
        {
            if (_commandManager != null)
            {
                Command command = _commandManager.Commands["FirmwareTransferCommand"];

                if (command != null)
                {
                    _commandContext = new CommandContext(this, DiscoveredAndMonitoredDrive.CommsDiscoveredDrive);
                    command.Execute(_commandContext);
                }
            }
        }

        internal void ModifyDriveIpAddress()
        {
            // Same dialog as UpdateDrivePropertiesExecute, opened with the extra flag set to true.
            var dialog = new DrivePropertiesDialog(DiscoveredAndMonitoredDrive.CommsDiscoveredDrive, true);
            dialog.ShowDialog();
        }

        private void NavigationDrive_NotifyUpdateDrive(object sender, EventArgs e)
        {
            // In the default sort mode the group key is the status string, which a drive update
            // can change.
            RaisePropertyChanged(()=>GroupTitle);


        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
