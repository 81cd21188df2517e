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

        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetAddressesViewModel"/> class.
        /// </summary>
        /// <param name="driveUpdaters">The drive updaters.</param>
        internal EthernetAddressesViewModel(DriveUpdater[] driveUpdaters) : base(driveUpdaters)
        {
        }

        /// <summary>
        /// Gets whether this instance is for ethernet drives or not.
        /// </summary>
        public override bool IsEthernet
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the prefix help.
        /// </summary>
        public override string PrefixHelp
        {
            get { return Strings.SR.ChangeCommsAddresses_EthernetHelp; }
        }

        /// <summary>
        /// Gets the log description.
        /// </summary>
        internal override string LogDescription
        {
            get { return "ethernet"; }
        }


        /// <summary>
        /// Finds the common address prefix for the drives addressed with ethernet.
        /// </summary>
        internal override EthernetPrefix FindCommonAddressPrefix()
        {
            // Assumes every drive address gives at least three bytes, as an IPv4 address does.
            byte[][] allAddressBytes = DriveUpdaters.Select(du => du.CurrentAddress.NetIPAddress.GetAddressBytes()).ToArray();
            List<byte> prefixParts = new List<byte>();
            // At most the first three bytes form the prefix; the last byte stays unique to each
            // drive.
            for (int i = 0; i < 3; i++)
            {
                int partIndex = i;
                byte[] distinctValues = allAddressBytes.Select(ab => ab[partIndex]).Distinct().ToArray();
                if (distinctValues.Length == 1)
                {
                    byte distinctValue = distinctValues.FirstOrDefault();
                    prefixParts.Add(distinctValue);
                    continue;
                }
                break;
            }
            EthernetPrefix commonEthernetPrefix;
            if (prefixParts.Any())
            {
                commonEthernetPrefix = new EthernetPrefix(prefixParts.ToArray());
                Logger.Debug("Found common ethernet prefix: " + commonEthernetPrefix.DisplayText + ".");
            }
            else
            {
                Logger.Debug("There is no common ethernet prefix.");
                // Null when even the first byte differs; the update prefix is then null and OK
                // stays disabled.
                commonEthernetPrefix = null;
            }
            return commonEthernetPrefix;
        }
    }
}
