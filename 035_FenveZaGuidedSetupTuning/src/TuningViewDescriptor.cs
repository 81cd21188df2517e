/*
 * Registers the tuning tool with the host: a fixed identifier, titles, icon, category, supported
 * modes and the view type to create.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;

namespace FenveZa.GuidedSetup.Tuning
{
    public class TuningViewDescriptor : IConnectViewDescriptor
    {
        /// <summary>
        /// Returns false for every device configuration passed in.
        /// </summary>
        public bool IsViewApplicableForDevice(Devices.IDeviceConfiguration deviceConfig)
        {
            return false;
        }

        public string Identifier => "15648495-C19F-4CBD-B446-B7F3F023AABC";
        public string Title => "Tuning Guided Setup";
        public string Tooltip => "Tuning and Commissioning Guided Setup";
        public string Description => "Tuning and Commissioning Guided Setup Tool";
        public ConnectViewCategory ViewCategory => ConnectViewCategory.ConnectTool;
        public int CategoryIndex => 10001;
        /// <summary>
        /// An empty array, so no device numbers are listed.
        /// </summary>
        public int[] SupportedDevices => Array.Empty<int>();

        /// <summary>
        /// A new list is built on each read.
        /// </summary>
        public IEnumerable<string> CompatibleModes => new List<string> { "OpenLoop", "RfcA", "RfcS" };

        /// <summary>
        /// Unlike the expression-bodied members, the icon URI is created once per descriptor
        /// instance.
        /// </summary>
        public Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

        public ViewDataMode DataMode => ViewDataMode.Device;
        public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.PrimaryBlueSubtitle;
        public Type TheView => typeof(TuningView);
    }
}
