using System;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;

namespace FenveZa.TorsaRex.PowerSystemDiagToolConnect
{
  /// <summary>
  /// Declares the power system diagnostics tool's view to the host (identifier, category index and devices chosen,
  /// after the other TorsaRex tools'): the tool's discovery accepts drive type 0 only, the Unidrive (GT8) family.
  /// </summary>
  [ConnectViewExport]
  internal class PowerSystemDiagToolConnectViewDescriptor : IConnectViewDescriptor
  {
    public string Identifier => "ElreTor.TorsaRex.PowerSystemDiagTool";
    public string Title => "Power System Diagnostics Tool";
    public string Tooltip => "Show the boards of a drive's power system and their parameters";
    public string Description => "Discovers the power modules, rectifiers and parallel interfaces of a drive and shows each board's parameters";
    public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Assets/viewicon.png");

    public ConnectViewCategory ViewCategory => ConnectViewCategory.Diagnostics;

    public int CategoryIndex => 10001;

    public int[] SupportedDevices => new int[] { (int)ConnectDevices.Unidrive };

    public IEnumerable<string> CompatibleModes => null;

    public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig)
    {
      return true;
    }

    public ViewDataMode DataMode => ViewDataMode.Standard;

    public ViewHeaderStyle HeaderStyle => ViewHeaderStyle.Mini;

    public Type TheView => typeof(PowerSystemDiagToolConnectWrapper);
  }
}
