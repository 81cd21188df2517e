/*
 * Serial form of the addresses view model: it reports itself as non-Ethernet, supplies the serial
 * help text and log label, and builds a prefix from the COM port that all drives share.
 */
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
	public class SerialAddressesViewModel : AddressesViewModel<SerialPrefix>
	{
		#region Constructors

		internal SerialAddressesViewModel(DriveUpdater[] driveUpdaters)
			: base(driveUpdaters)
		{ }

		#endregion

		#region Overrides

		public override bool IsEthernet
		{
			get { return false; }
		}

		public override string PrefixHelp
		{
			get { return SR.ChangeCommsAddresses_SerialHelp; }
		}

		#endregion

		#region Protected members

		internal override string LogDescription
		{
			get { return "serial"; }
		}

		internal override SerialPrefix FindCommonAddressPrefix()
		{
			// Takes the distinct COM ports of all updaters' current addresses: ports 3, 3, 3 give
			// SerialPrefix(3), while 3 and 4, or no updaters at all, give null.
			int[] comPorts = (from du in DriveUpdaters select du.CurrentAddress).Select(a => a.ComPort).Distinct().ToArray();
			return comPorts.Length == 1 ? new SerialPrefix(comPorts[0]) : null;
		}

		#endregion
	}
}
