/*
 * Defines the plain Ethernet template, which scans only Ethernet, without subnet scanning. All the
 * dialog, scan and drive population logic is inherited from BuildFromNetworkTemplateBase.
 */
using FenveZa.Comms.Discovery;
using FenveZa.Virgo.Project.Templates.Strings;
using FenveZa.Common.Utils;
using System;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.Templates
{
    [Export(typeof(Virgo.ProjectActivity.Templates.IProjectTemplate))]
    public class EthernetNetworkProjectTemplate : BuildFromNetworkTemplateBase
    {
        public override DiscoverySettings ConnectionSettings
        {
            get
            {
                DiscoverySettings settings = DiscoverySettings.Default;
                settings.ScanEthernet = true;
                settings.ScanRTU = false;
                // This differs from the gateway template, which sets subnet scanning to true.
                settings.IsSubnetScan = false;
                settings.ScanBluetoothLE = false;
                settings.ScanTwinCATADS = false;
                return settings;
            }
        }

        public override Guid Identifier => Guid.Parse("{BA8A577A-8F85-42E5-B7B9-3E4819EF3E8C}");

        public override string DisplayName => Strings.SR.EthernetTemplateName;

        public override string Description => Strings.SR.EthernetTemplateDescription;

        /// <summary>
        /// 10 is the lowest Index among the templates here, so this entry is listed first.
        /// </summary>
        public override int Index => 10;

        public override Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_search_black_48_network.png");
    }
}
