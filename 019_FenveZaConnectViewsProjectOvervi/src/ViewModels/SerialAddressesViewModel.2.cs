/*
 * Adapts the address-change view model to serial connections: it reports not Ethernet, supplies
 * serial help text and a "serial" log label. FindCommonAddressPrefix collects the COM port of each
 * updater's current address and removes duplicates, and builds a prefix only when exactly one port
 * remains.
 */
#region Using Directives
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using NLog;
#endregion

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    public class SerialAddressesViewModel : AddressesViewModel<SerialPrefix>
    {
        #region Constructor
        internal SerialAddressesViewModel(DriveUpdater[] driveUpdaters)
            : base(driveUpdaters)
        {
        }
        #endregion

        #region AddressesViewModel<SerialPrefix> Members
        /// <summary>
        /// Returns a value indicating whether the communications mode is ethernet.
        /// </summary>
        public override bool IsEthernet
        {
            get
            {
                return false;
            }
        }

        public override string PrefixHelp
        {
            get
            {
                return SR.ChangeCommsAddresses_SerialHelp;
            }
        }

        internal override string LogDescription
        {
            get
            {
                return "serial";
            }
        }

        internal override SerialPrefix FindCommonAddressPrefix()
        {
            var comPorts = DriveUpdaters.Select(du => du.CurrentAddress)
                                          .Select(a => a.ComPort)
                                          .Distinct()
                                          .ToArray();

            // Drives that all share one COM port give a prefix. Drives on two ports, or no
            // updaters at all, give null.
            return comPorts.Length == 1 ? new SerialPrefix(comPorts[0]) : null;
        }
        #endregion
    }
}
