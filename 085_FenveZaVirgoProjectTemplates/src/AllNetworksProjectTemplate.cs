/*
 * Defines the "all networks" project template, whose scan turns on Ethernet, RTU, Bluetooth LE and
 * TwinCAT ADS discovery together. The scan dialog, project creation and drive population all come
 * from BuildFromNetworkTemplateBase; this class only supplies settings and catalogue data.
 */
using FenveZa.Comms.Discovery;
using FenveZa.Services.Connections.TwinCATADSSupport;
using FenveZa.Virgo.Project.Templates.Strings;
using FenveZa.Common.Utils;
using System;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.Templates
{
    [Export(typeof(Virgo.ProjectActivity.Templates.IProjectTemplate))]
    public class AllNetworksProjectTemplate : BuildFromNetworkTemplateBase
    {
        public override DiscoverySettings ConnectionSettings
        {
            get
            {
                // IsSubnetScan is not set here, so it keeps whatever value
                // DiscoverySettings.Default carries.
                DiscoverySettings settings = DiscoverySettings.Default;
                settings.ScanEthernet = true;
                settings.ScanRTU = true;
                settings.ScanBluetoothLE = true;
                settings.ScanTwinCATADS = true;
                // ADS discovery is tied to the ADS protocol engine through its static identifier.
                settings.CustomProtocolIdentifier = AdsProtocolEngine.StaticProtocolIdentifier;
                return settings;
            }
        }

        public override Guid Identifier => Guid.Parse("{E1AAE851-FE1B-4865-99F7-F1CB7BD47B05}");

        public override string DisplayName => Strings.SR.AllNetworksTemplateName;

        public override string Description => Strings.SR.AllNetworksTemplateDescription;

        /// <summary>
        /// Index is the sort key in NewProjectsVisualStructure, so 60 puts this entry last among
        /// the templates here.
        /// </summary>
        public override int Index => 60;

        public override Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_search_black_48.png");
    }
}
