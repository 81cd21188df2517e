/*
 * Defines a project template that builds a project from a Bluetooth LE scan only. Every other
 * transport is switched off, including subnet scanning. The dialog, scan and population steps are
 * inherited from BuildFromNetworkTemplateBase.
 */
using FenveZa.Comms.Discovery;
using FenveZa.Virgo.Project.Templates.Strings;
using FenveZa.Common.Utils;
using System;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.Templates
{
    [Export(typeof(Virgo.ProjectActivity.Templates.IProjectTemplate))]
    public class BluetoothLENetworkProjectTemplate : BuildFromNetworkTemplateBase
    {
        public override DiscoverySettings ConnectionSettings
        {
            get
            {
                // Start from the defaults, then switch off every transport except Bluetooth LE.
                DiscoverySettings settings = DiscoverySettings.Default;
                settings.ScanEthernet = false;
                settings.ScanRTU = false;
                settings.IsSubnetScan = false;
                settings.ScanBluetoothLE = true;
                settings.ScanTwinCATADS = false;
                return settings;
            }
        }

        public override Guid Identifier => Guid.Parse("{34011362-6C82-4C3E-B8FC-AD815094B589}");

        public override string DisplayName => Strings.SR.BluetoothLETemplateName;

        public override string Description => Strings.SR.BluetoothLETemplateDescription;

        /// <summary>
        /// With 30, this entry sorts third, after Ethernet (10) and TwinCAT ADS (20).
        /// </summary>
        public override int Index => 30;

        public override Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_search_black_48_bluetooth.png");
    }
}
