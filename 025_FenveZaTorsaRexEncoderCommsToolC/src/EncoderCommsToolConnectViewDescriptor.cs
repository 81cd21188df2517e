/*
 * Describes the encoder nameplate tool to the host application: its identifier, text, icon,
 * category and position, the device families it lists, and the wrapper view type to create. The
 * applicability check never rejects a device, so only the device list narrows where the view
 * appears.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.Windows;
using FenveZa.Common.Utils;

namespace FenveZa.TorsaRex.EncoderCommsToolConnect
{
  [ConnectViewExport]
  internal class EncoderCommsToolConnectViewDescriptor : IConnectViewDescriptor
  {
    public string Identifier => "ElreTor.TorsaRex.EncoderComms";
    public string Title => "Encoder Nameplate and Encoder Comms Tool";
    public string Tooltip => "Read and write electronic nameplates from and to an encoder";
    public string Description => "Allows electronic nameplates to be read from and written to an encoder";
    /// <summary>
    /// The icon path is resolved as a pack URI relative to this assembly.
    /// </summary>
    public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");



    public ConnectViewCategory ViewCategory => ConnectViewCategory.Feedback;

    public int CategoryIndex => 10004;

    /// <summary>
    /// A new array of the enum values cast to int is built on every read.
    /// </summary>
    public int[] SupportedDevices => new int[] { (int)ConnectDevices.Unidrive, (int)ConnectDevices.Commander, (int)ConnectDevices.Powerdrive,
                                                 (int)ConnectDevices.Volt_IP,         (int)ConnectDevices.Volt_MP,         (int)ConnectDevices.Volt_LP,
                                                 (int)ConnectDevices.Affinity_IP,     (int)ConnectDevices.Affinity_MP,     (int)ConnectDevices.Affinity_LP,
                                                 (int)ConnectDevices.Mentor_MP,       (int)ConnectDevices.Mentor_LP,       (int)ConnectDevices.Mentor_MC,       
                                                 (int)ConnectDevices.Epsilon_MP,      (int)ConnectDevices.Epsilon_LP,  
                                                 (int)ConnectDevices.Quasar_IP,       (int)ConnectDevices.Quasar_MP,       (int)ConnectDevices.Quasar_LP };




    /// <summary>
    /// Null is returned here, not an empty collection.
    /// </summary>
    public IEnumerable<string> CompatibleModes => null;

    public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig)
    {
      // The configuration is never read, so this accepts every device, even a null configuration.
      return true;
    }

    public ViewDataMode DataMode => ViewDataMode.RequiresDeviceId;

    public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.Standard;

    /// <summary>
    /// The wrapper passes the connection settings and online state to the tool control.
    /// </summary>
    public Type TheView => typeof(EncoderCommsToolConnectWrapper);
  }
}
