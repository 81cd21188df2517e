/*
 * Defines the Ethernet gateway template, which scans Ethernet with subnet scanning on and every
 * other transport off. Its constructor makes the scanner open its settings dialog at once in the
 * interactive path. The dialog, scan and population flow all come from
 * BuildFromNetworkTemplateBase.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Comms.Discovery;
using FenveZa.Virgo.Project.Templates.Strings;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Project.Templates
{
    [Export(typeof(Virgo.ProjectActivity.Templates.IProjectTemplate))]
    internal class EthernetGatewayProjectTemplate : BuildFromNetworkTemplateBase
    {
        public override Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_search_black_48_gateway.png");

        /// <summary>
        /// The flag passes to ShowSettingsDialogOnOpen in PreCreateProject. An unattended NoUI scan
        /// bypasses the dialog and so ignores it.
        /// </summary>
        public EthernetGatewayProjectTemplate()
        {
            this.ShowSettingsDialogOnStart = true;
        }

        public override DiscoverySettings ConnectionSettings
        {
            get
            {
                DiscoverySettings settings = DiscoverySettings.Default;
                settings.ScanEthernet = true;
                settings.ScanRTU = false;
                // This is the only template here that sets IsSubnetScan to true.
                settings.IsSubnetScan = true;
                settings.ScanBluetoothLE = false;
                settings.ScanTwinCATADS = false;
                return settings;
            }
        }

        public override Guid Identifier => Guid.Parse("{73F84B88-ED09-4CEA-9CDC-697636E912E4}");

        public override string DisplayName => Strings.SR.EthernetGatewayTemplateName;

        public override string Description => Strings.SR.EthernetGatewayTemplateDescription;

        /// <summary>
        /// With 50, this entry sorts after the RTU entry (40) and before the all-networks entry
        /// (60).
        /// </summary>
        public override int Index => 50;
    }
}
