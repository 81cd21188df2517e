using System;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;

namespace FenveZa.TorsaRex.DriveProfilingToolConnect
{
  /// <summary>
  /// Declares the drive profiling tool's view to the host (identifier, category index and devices chosen,
  /// after the other TorsaRex tools').
  /// </summary>
  [ConnectViewExport]
  internal class DriveProfilingToolConnectViewDescriptor : IConnectViewDescriptor
  {
    public string Identifier => "ElreTor.TorsaRex.DriveProfilingTool";
    public string Title => "Drive Profiling Tool";
    public string Tooltip => "Model a drive's d.c. link and inverter temperatures over an operation profile";
    public string Description => "Checks whether a drive can run an operation profile: its d.c. link voltage, output and inverter junction temperatures";
    public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

    public ConnectViewCategory ViewCategory => ConnectViewCategory.Tools;

    public int CategoryIndex => 10003;

    public int[] SupportedDevices => new int[] { Products.Helium };

    public IEnumerable<string> CompatibleModes => null;

    public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig)
    {
      return true;
    }

    /// <summary>The tool models the drive from its code table and needs no connection.</summary>
    public ViewDataMode DataMode => ViewDataMode.Offline;

    public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.Mini;

    public Type TheView => typeof(DriveProfilingToolConnectWrapper);
  }
}
