namespace RENLEZA.Aoi.GuidedSetup.F600
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    
    /// <summary>
    /// Exported so the host can discover this page; the descriptor only describes the view, and the
    /// page itself is built from TheView.
    /// </summary>
    [ConnectViewExport]
    public class F600Descriptor : IConnectViewDescriptor
    {
        public string Identifier => "495E437A-7649-4E8D-BB9B-9E479E8B607A";

        public string Title => "Guided Setup"; // The title of the view

        public string Tooltip => "Pump Drive F600 Guided Setup"; // The tooltip of the view

        public string Description => "Guided setup for the Pump Drive F600 range of drives."; // The description of the view - a short summary of what the view shows / is used for

        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png"); // The uri to an image to display in the link

        public ConnectViewCategory ViewCategory => ConnectViewCategory.Guided; // Used to group related views in the navigation control

        public int CategoryIndex => 10000;

        /// <summary>
        /// The page is offered only for device type 23, and only in the modes listed in
        /// CompatibleModes.
        /// </summary>
        public int[] SupportedDevices => new []
        {
            23
        };

        public IEnumerable<string> CompatibleModes => new List<string> { "OpenLoop", "RfcA", "RfcS" };

        /// <summary>
        /// LiveOnly means the page works on a connected drive rather than on offline data.
        /// </summary>
        public ViewDataMode DataMode => ViewDataMode.LiveOnly;

        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig)
        {
            // This always returns true, so device filtering rests entirely on SupportedDevices and
            // CompatibleModes.
            return true;
        }
        
        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.AoiHeader; // The header style this view uses

        public Type TheView => typeof(F600View); // The main UI for this view
    }
}
