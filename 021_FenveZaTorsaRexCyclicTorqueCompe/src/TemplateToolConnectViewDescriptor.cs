/*
 * Describes the cyclic torque compensation view to the Connect host: its identifier, display text,
 * icon, category and position, the device numbers and modes it supports, and the wrapper type to
 * create when the view is opened.
 */
using FenveZa.TorsaRex.CyclicTorqueCompensationConnect;
using FenveZa.Connect.Extensions;
using FenveZa.Common.Utils;
using FenveZa.TorsaRex.CyclicTorqueCompensationTool;
using FenveZa.Devices;
using System;
using System.Collections.Generic;

namespace FenveZa.TorsaRex.CyclicTorqueCompensationConnect
{
    [ConnectViewExport]
    internal class TemplateToolConnectViewDescriptor : IConnectViewDescriptor
    {
        public string Identifier => "ElreTor.TorsaRex.CyclicTorqueCompensationTool";

        public string Title => "Cyclic Torque Compensation Analysis Tool";

        public string Tooltip => "Test and analysis the cyclic torque compensation system in the drive";

        public string Description => "Description: not implemented as the view header is currently disabled.";

        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

        public ConnectViewCategory ViewCategory => ConnectViewCategory.Tools;

        public int CategoryIndex => 10002;

        /// <summary>
        /// Each read builds a new array, so a caller that changes the returned array does not
        /// change what later reads see.
        /// </summary>
        public int[] SupportedDevices => new int[]
    {
        1, 2, 3, 31, 32, 17, 16, 15, 18, 12, 13, 14
    };

        public IEnumerable<string> CompatibleModes => new string[] { "RFC-A", "RFC-S" };

        /// <summary>
        /// Returns true for every configuration without inspecting it, so this method never
        /// excludes a device.
        /// </summary>
        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig)
        {
            return true;
        }

        public ViewDataMode DataMode => ViewDataMode.Standard;

        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.Default;

        public Type TheView => typeof(CyclicTorqueCompensationToolConnectWrapper);
    }
}
