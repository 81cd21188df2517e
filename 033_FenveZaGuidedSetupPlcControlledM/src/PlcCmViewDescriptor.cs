/*
 * Describes the guided-setup view to the host: a fixed identifier, texts taken from resources, its
 * category and sort index, the numeric device types and drive modes it supports, the data mode and
 * the view type to create. The class is marked for export with ConnectViewExport.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.GuidedSetup;

namespace FenveZa.GuidedSetup.PlcControlledMotion
{
    [ConnectViewExport]
    public class PlcCmViewDescriptor : IConnectViewDescriptor
    {
        public string Identifier => "078041BA-622D-485E-8FC4-56CD233E4D1E";
        public string Title => Resources.ViewTitle;
        public string Tooltip => Resources.ViewToolTip;
        public string Description => Resources.ViewDescription;
        public ConnectViewCategory ViewCategory => ConnectViewCategory.Setup;
        public int CategoryIndex => 10000;
        /// <summary>
        /// Device type numbers the view is offered for, as listed.
        /// </summary>
        public int[] SupportedDevices => new[] { 259, 260, 261, 262, 5, 1, 2, 3, 24, 25, 26, 17, 16, 15, 18, 263, 12, 13, 14, 277, 278, 264, 265, 267, 266 };

        /// <summary>
        /// These names match the modes named elsewhere in the wizard, such as OpenLoop and RfcS.
        /// </summary>
        public IEnumerable<string> CompatibleModes => new List<string> { "OpenLoop", "RfcA", "RfcS" };
        public ViewDataMode DataMode => ViewDataMode.OnlineOffline;
        /// <summary>
        /// There is no per-device filtering beyond the lists above.
        /// </summary>
        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig) => true;
        public Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");
        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.ErrorDisplay;
        /// <summary>
        /// The type created as the view: PlcCmView.
        /// </summary>
        public Type TheView => typeof(PlcCmView);
    }
}
