/*
 * Defines the TwinCAT ADS template, whose scan enables only ADS discovery and ties it to the ADS
 * protocol engine. It also receives, through MEF, every exported custom protocol engine. The scan
 * and population flow come from BuildFromNetworkTemplateBase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using FenveZa.Services.Connections.TwinCATADSSupport;
using FenveZa.Virgo.Project.Templates.Strings;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Project.Templates
{
    [Export(typeof(Virgo.ProjectActivity.Templates.IProjectTemplate))]
    public class TwinCATADSNetworkProjectTemplate : BuildFromNetworkTemplateBase
    {
        #pragma warning disable CS0649
        // ReSharper disable once CollectionNeverUpdated.Local
        [ImportMany]
        private List<ICustomProtocolEngine> _customProtocols;
        #pragma warning restore CS0649

        public override DiscoverySettings ConnectionSettings
        {
            get
            {
                DiscoverySettings settings = DiscoverySettings.Default;
                settings.ScanEthernet = false;
                settings.ScanRTU = false;
                settings.IsSubnetScan = false;
                settings.ScanBluetoothLE = false;
                settings.ScanTwinCATADS = true;
                // The identifier ties ADS discovery to the ADS engine, the same way the
                // all-networks template does.
                settings.CustomProtocolIdentifier = AdsProtocolEngine.StaticProtocolIdentifier;
                return settings;
            }
        }

        public override Guid Identifier => Guid.Parse("{79D87574-F45F-4324-86DB-5A2C363587BF}");

        public override string DisplayName => Strings.SR.TwinCATADSTemplateTitle;

        public override string Description => Strings.SR.TwinCATADSTemplateDescription;

        /// <summary>
        /// With 20, this entry sorts second, after plain Ethernet.
        /// </summary>
        public override int Index => 20;

        public override Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_search_black_48_twincat.png");
    }
}
