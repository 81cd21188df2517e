/*
 * Holds the Ethernet side of the scan settings: the interfaces the user excluded and whether
 * Ethernet is selected. The set of available interfaces is not stored. It is read from the
 * operating system each time and filtered to interfaces that are Up, so it can change between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace FenveZa.Comms.UI.ConnectionHelpers
{
    public class EthernetSettings : ICloneable
    {
        #region Private Variables

        private bool selectedProtocol;

        #endregion Private Variables

        #region Public Properties

        public List<NetworkInterface> ExcludedNetworkInterfaces { get; set; }

        public List<NetworkInterface> AllNetworkInterfaces
        {
            get
            {
                // The list is rebuilt on every read, so callers should read it once per use.
                return NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up).ToList();
            }
        }

        public bool SelectedProtocol
        {
            get
            {
                return selectedProtocol;
            }
            set
            {
                selectedProtocol = value;
            }
        }
        #endregion Public Properties

        #region Constructors

        public EthernetSettings()
        {
            ExcludedNetworkInterfaces = new List<NetworkInterface>();
        }
        #endregion Constructors

        #region Public Methods

        public object Clone()
        {
            var item = (EthernetSettings)MemberwiseClone();
            // The copy gets its own list, so adding or removing exclusions does not affect the
            // original, but both lists hold the same NetworkInterface objects.
            item.ExcludedNetworkInterfaces = new List<NetworkInterface>(ExcludedNetworkInterfaces);
            return item;
        }
        #endregion Public Methods
    }
}
