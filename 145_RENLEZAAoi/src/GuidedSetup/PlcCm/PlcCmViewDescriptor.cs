/*
 * Describes the PlcCm guided setup to the host. It gives a fixed identifier, title, tooltip and
 * description from resources, an assembly-relative icon, the listed device type numbers and drive
 * modes, persisted data, a wizard header, and PlcCmView as the view type.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.GuidedSetup.PlcCm
{
    [ConnectViewExport]
    public class PlcCmViewDescriptor : IConnectViewDescriptor
    {
        public string Identifier => "078041BA-622D-485E-8FC4-56CD233E4D1E";

        public string Title => Resources.ViewTitle;

        public string Tooltip => Resources.ViewToolTip;

        public string Description => Resources.ViewDescription;

        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

        public ConnectViewCategory ViewCategory => ConnectViewCategory.None;

        public int CategoryIndex => 10000;

        public int[] SupportedDevices
        {
            get
            {
                // A new array is built on each read.
                return new[]
                {
                    259, 260, 261, 262, 5, 1, 2, 3, 24, 25, 26, 17, 16,
                    263, 12, 13, 14, 277, 278, 264, 265, 267, 266
                };
            }
        }

        public IEnumerable<string> CompatibleModes => new List<string> { "OpenLoop", "RfcA", "RfcS" };

        public ViewDataMode DataMode => ViewDataMode.Persisted;

        /// <summary>
        /// Returns true for every device configuration.
        /// </summary>
        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig) => true;

        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.Wizard;

        public Type TheView => typeof(PlcCmView);
    }
}
