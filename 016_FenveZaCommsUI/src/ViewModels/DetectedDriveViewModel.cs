/*
 * Presents one discovered drive as a selectable row. Most display values come straight from the
 * wrapped IDiscoveredAndMonitoredDrive, while the view model adds its own selection state and
 * command slots. Selection starts on. Clearing IsSelectable forces IsSelected off, and both
 * changes reach the view through property-change notifications.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.CommsServer;
using FenveZa.Core;
using FenveZa.Services.Discovery;

namespace FenveZa.Comms.UI.ViewModels {
    public sealed class DetectedDriveViewModel : ViewModelBase {
        bool _isSelected;
        bool _isSelectable;

        public IDiscoveredAndMonitoredDrive Drive { get; private set; }

        public DetectedDriveViewModel(IDiscoveredAndMonitoredDrive drive) {
            Drive = drive;
            _isSelected = true; // selected by default
            _isSelectable = true; // can be selected so may as well be
        }

        public string DriveTypeAsString { get { return Drive.DriveTypeName; } }

        public string ConnectionAddress {
            get {
                // The address text depends on the protocol. RTU gives "COM", the port, a colon and
                // the primary address: port 3 with address "5" gives "COM3:5". Ethernet gives the
                // IP text. Any other protocol shows "-".
                switch (Drive.CommsDiscoveredDrive.Protocol.Value) {
                    case Protocol.T_PROTOCOL.RTU: {
                        return "COM" + Drive.CommsDiscoveredDrive.Protocol.ComPort + ":" + Drive.CommsDiscoveredDrive.Address.PrimaryAddressAsString;
                    }
                    case Protocol.T_PROTOCOL.ETHERNET: {
                        // The Ethernet case reads Drive.Address through CommsAddress, while the
                        // RTU case reads CommsDiscoveredDrive.Address.
                        return CommsAddress.IPAddress;
                    }
                    default: {
                        return "-";
                    }
                }
            }
        }

        public FenveZa.Connection.CommsAddress CommsAddress { get { return Drive.Address; } }

        public bool IsSelected {
            get {
                return _isSelected;
            }
            set {
                // A notification is raised only on a real change, so assigning the current value
                // raises nothing.
                if (value != _isSelected) {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public bool IsSelectable {
            get {
                return _isSelectable;
            }
            set {
                // Unlike IsSelected, this setter notifies on every assignment. Setting it false
                // also clears IsSelected, which raises its own notification if the row was
                // selected.
                _isSelectable = value;
                if (!value) {
                    // can't be selected
                    IsSelected = false;
                }
                RaisePropertyChanged(() => IsSelectable);
            }
        }

        public bool Ignore { get; set; }

        /// <summary>
        /// Identify is offered only when a command has been assigned and the drive's address is IP
        /// based. No change notification is raised when either input changes.
        /// </summary>
        public bool IsIdentifiable { get { return IdentifyCommand != null && Drive.CommsDiscoveredDrive.Address.IsIPBased; } }

        public ICommand IdentifyCommand { get; set; }

        public ICommand ConfigureAddressCommand { get; set; }

        public bool IsUnreachable { get { return Drive.IsUnreachable; } }

        public string UnreachableReason { get { return Drive.UnreachableReason; } }

        public string UnreachableReasonDetail { get { return Drive.UnreachableReasonDetail; } }
    }
}
