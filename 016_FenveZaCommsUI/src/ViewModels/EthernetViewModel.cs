/*
 * Wraps one `NetworkInterface` as a selectable row. Changing `IsSelected` raises `PropertyChanged`
 * and then `UpdatedSelectedNetworkInterfaceItems` with null event args. The address properties
 * query the interface again on every get.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Comms.UI.ViewModels
{
    public class EthernetViewModel : ViewModelBase
    {
        private bool _isSelected;

        public NetworkInterface OriginalNetworkInterface { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value raises nothing, so listeners hear only real changes.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                    // The handler is copied to a local before the null check, so an unsubscribe
                    // between the check and the call cannot leave a null delegate to invoke.
                    var handler = UpdatedSelectedNetworkInterfaceItems;
                    if (handler != null)
                    {
                        handler(this, null);
                    }
                }
            }
        }

        public string IPAddress
        {
            get
            {
                var ipProps = OriginalNetworkInterface.GetIPProperties();
                // Prefers the last IPv4 unicast address, then the last unicast address of any
                // family such as IPv6, and otherwise returns the fallback text.
                var unicastIpAddressInformation = ipProps.UnicastAddresses.LastOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork) ??
                                                  ipProps.UnicastAddresses.LastOrDefault();
                return unicastIpAddressInformation == null ? "No Address Found" : unicastIpAddressInformation.Address.ToString();
            }
        }

        public string MacAddress
        {
            // `PhysicalAddress.ToString` yields uppercase hex digits with no separators.
            get { return OriginalNetworkInterface.GetPhysicalAddress().ToString(); }
        }

        public event EventHandler UpdatedSelectedNetworkInterfaceItems;

        public EthernetViewModel(NetworkInterface networkInterface)
        {
            OriginalNetworkInterface = networkInterface;
        }
    }
}
