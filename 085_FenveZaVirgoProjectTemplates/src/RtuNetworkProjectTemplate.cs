/*
 * Defines the RTU template, whose scan enables only RTU discovery. Everything else in the scan and
 * population flow is inherited from BuildFromNetworkTemplateBase.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Comms.Discovery;
using FenveZa.Virgo.Project.Templates.Strings;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Project.Templates
{
    [Export(typeof(Virgo.ProjectActivity.Templates.IProjectTemplate))]
    public class RtuNetworkProjectTemplate : BuildFromNetworkTemplateBase
    {
        public override DiscoverySettings ConnectionSettings
        {
            get
            {
                // IsSubnetScan is left as DiscoverySettings.Default sets it, since only the four
                // transport flags are changed here.
                DiscoverySettings settings = DiscoverySettings.Default;
                settings.ScanEthernet = false;
                settings.ScanRTU = true;
                settings.ScanBluetoothLE = false;
                settings.ScanTwinCATADS = false;
                return settings;
            }
        }

        public override Guid Identifier => Guid.Parse("{1C02EE13-0D1D-499F-8A39-AB1CB3D3F23D}");

        public override string DisplayName => Strings.SR.RtuTemplateName;

        public override string Description => Strings.SR.RtuTemplateDescription;

        /// <summary>
        /// With 40, this entry sorts between Bluetooth LE (30) and the Ethernet gateway (50).
        /// </summary>
        public override int Index => 40;

        public override Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_search_black_48_rtu.png");
    }
}
