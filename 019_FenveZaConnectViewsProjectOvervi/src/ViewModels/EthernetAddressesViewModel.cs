/*
 * Supplies the ethernet form of the addresses view model: it marks itself as ethernet, gives the
 * ethernet help text and log label, and works out the leading address bytes that the current
 * addresses of every drive updater share, for use as a common prefix.
 */
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    public class EthernetAddressesViewModel : AddressesViewModel<EthernetPrefix>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal EthernetAddressesViewModel(DriveUpdater[] driveUpdaters) : base(driveUpdaters)
        { }

        public override bool IsEthernet => true;

        public override string PrefixHelp => SR.ChangeCommsAddresses_EthernetHelp;

        internal override string LogDescription => "ethernet";

        internal override EthernetPrefix FindCommonAddressPrefix()
        {
            byte[][] ipBytesArray = DriveUpdaters
                .Select(du => du.CurrentAddress).Select(a => a.NetIPAddress.GetAddressBytes()).ToArray();

            List<byte> commonPrefixParts = new List<byte>();

            // Try to find common parts up to (but not including) the last.
            for (int partIndex = 0; partIndex < (8 / 2) - 1; partIndex++)
            {
                int hexPartIndex = partIndex;

                byte[] ipBytesParts = ipBytesArray.Select(ab => ab[hexPartIndex])
                                                  .Distinct().ToArray();

                // With no drive updaters the byte sequence is empty, so Length is 0 and the loop
                // ends at once. That case, like a difference at byte 0, returns null.
                if (ipBytesParts.Length != 1)
                {
                    // Any different parts exit without adding.
                    break;
                }

                byte commonPart = ipBytesParts.FirstOrDefault();
                commonPrefixParts.Add(commonPart);
            }

            EthernetPrefix commonPrefix;

            if (commonPrefixParts.Any())
            {
                commonPrefix = new EthernetPrefix(commonPrefixParts.ToArray());
                Logger.Debug("Found common ethernet prefix: " + commonPrefix.DisplayText + ".");
            }
            else
            {
                Logger.Debug("There is no common ethernet prefix.");
                commonPrefix = null;
            }

            return commonPrefix;
        }
    }
}
