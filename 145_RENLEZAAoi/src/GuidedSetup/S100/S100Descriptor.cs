namespace RENLEZA.Aoi.GuidedSetup.S100
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;

    /// <summary>
    /// Offers the S100 guided setup in the host's view list, as the F600 and H300 descriptors offer theirs, under the
    /// identifier and for the products (513-515) that 095's Helium homepage asks its guided setup for.
    /// </summary>
    [ConnectViewExport]
    public class S100Descriptor : IConnectViewDescriptor
    {
        public string Identifier => "EFDD6CC6-D12A-41B9-AAD6-97CACBA172B9";

        public string Title => "Guided Setup";

        public string Tooltip => "Commander S100 Guided Setup";

        public string Description => "Guided setup for the Commander S100 range of drives.";

        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

        public ConnectViewCategory ViewCategory => ConnectViewCategory.Guided;

        public int CategoryIndex => 10000;

        public int[] SupportedDevices => new[] { Products.CommanderS100, Products.CommanderS100Laundry, Products.CommanderS100LFsw };

        /// <summary>
        /// No mode restriction: the S100 pages ask nothing of the drive mode.
        /// </summary>
        public IEnumerable<string> CompatibleModes => null;

        public ViewDataMode DataMode => ViewDataMode.UseParametersCollection;

        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig) => true;

        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.ViewDefault;

        public Type TheView => typeof(S100View);
    }
}
