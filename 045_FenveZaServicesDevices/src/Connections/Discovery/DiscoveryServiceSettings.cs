/*
 * Chooses which protocols a discovery run covers and carries the RTU and Ethernet sub-settings.
 * The first two constructors create default sub-settings, and the third stores the ones it is
 * given.
 */
namespace FenveZa.Services.Devices.Connections.Discovery
{
    public enum DiscoveryProtocols
    {
        Rtu,
        Ethernet,
        All,
    }

    public class DiscoveryServiceSettings
    {
        public DiscoveryProtocols Protocol { get; private set; }
        public RtuSettings RtuSettings { get; private set; }
        public EthernetSettings EthernetSettings { get; private set; }
        public DiscoveryServiceSettings()
        {
            this.Protocol = DiscoveryProtocols.All;
            this.EthernetSettings = new EthernetSettings();
            this.RtuSettings = new RtuSettings();
        }

        public DiscoveryServiceSettings(DiscoveryProtocols protocol)
        {
            this.Protocol = protocol;
            this.RtuSettings = new RtuSettings();
            this.EthernetSettings = new EthernetSettings();
        }

        public DiscoveryServiceSettings(DiscoveryProtocols protocol, RtuSettings settings, EthernetSettings ethSettings)
        {
            this.Protocol = protocol;
            this.RtuSettings = settings;
            this.EthernetSettings = ethSettings;
        }

        /// <summary>
        /// Makes a new RtuSettings copy and a memberwise Ethernet copy, so both sub-settings must
        /// be non-null here. The Ethernet copy still shares its NetworkInterfaces list with the
        /// original.
        /// </summary>
        public DiscoveryServiceSettings Clone()
        {
            return new DiscoveryServiceSettings(this.Protocol, this.RtuSettings.Clone(), (EthernetSettings)this.EthernetSettings.Clone());
        }


    }
}
