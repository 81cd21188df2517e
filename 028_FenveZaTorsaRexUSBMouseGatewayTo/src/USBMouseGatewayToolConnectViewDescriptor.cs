/*
 * Describes the USB mouse gateway tool view through fixed values: identifier, title, tooltip,
 * description, icon, Tools category and index, supported device codes, offline data mode, mini
 * header, and the wrapper type given by TheView. Every getter returns a constant or newly built
 * value, so the descriptor holds no state.
 */
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using System;

namespace FenveZa.TorsaRex.USBMouseGatewayToolConnect
{
    [ConnectViewExport]
    class USBMouseGatewayToolConnectViewDescriptor :IConnectViewDescriptor
    {        
        public string Identifier
        {
            get { return "ElreTor.TorsaRex.USBMouseGatewayTool"; }
        }

        public string Title
        {
            get { return "USB Mouse Gateway Tool"; }
        }

        public string Tooltip
        {
            get { return "Provides access to a USB drive control mouse"; }
        }

        public string Description
        {
            get { return "Allows control of a drive via comms from a USB drive control mouse connected to the PC"; }
        }

        public Uri ImageUri
        {
            get { return PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png"); }

        }

        public ConnectViewCategory ViewCategory
        {
            get { return ConnectViewCategory.Tools; }
        }

        public int CategoryIndex
        {
            get { return 10005; }
        }
        
        public int[] SupportedDevices
        {
            // A new two-element array is built on each read, so a caller that changes it does not
            // affect later reads.
            get { return new int[] { 0x000, 0x100 }; }
        }

        public System.Collections.Generic.IEnumerable<string> CompatibleModes
        {
            // Null is returned, not an empty sequence, so code reading this has to allow for that.
            get { return null; }
        }

        public bool IsViewApplicableForDevice(FenveZa.Devices.IDeviceConfiguration deviceConfig)
        {
            // Every device configuration is accepted; the argument is never read.
            return true;
        }

        public ViewDataMode DataMode
        {
            get { return ViewDataMode.Offline; }
        }

        public ViewHeaderStyle HeaderStyle
        {
            get { return ViewHeaderStyle.Mini; }
        }

        public Type TheView
        {
            get { return typeof(USBMouseGatewayToolConnectWrapper); }
        }        
    }
}
