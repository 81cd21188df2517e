namespace RENLEZA.Aoi.GuidedSetup.S100
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;

    /// <summary>
    /// Offers the S100 guided setup in the host's view list, as the F600 and H300 descriptors offer theirs. The
    /// identifier is chosen (the tree gives none); the device is 011's Commander S100 product.
    /// </summary>
    [ConnectViewExport]
    public class S100Descriptor : IConnectViewDescriptor
    {
        public string Identifier => "BC278990-DDB4-48C3-9A75-CCDE936FFB5D";

        public string Title => "Guided Setup";

        public string Tooltip => "Commander S100 Guided Setup";

        public string Description => "Guided setup for the Commander S100 range of drives.";

        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

        public ConnectViewCategory ViewCategory => ConnectViewCategory.Guided;

        public int CategoryIndex => 10000;

        public int[] SupportedDevices => new[] { Products.CommanderS100 };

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
