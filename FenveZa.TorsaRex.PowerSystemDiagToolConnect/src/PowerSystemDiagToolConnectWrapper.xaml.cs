using FenveZa.Connect.Extensions;

namespace FenveZa.TorsaRex.PowerSystemDiagToolConnect
{
  /// <summary>
  /// Hosts the power system diagnostics tool as a Connect view, as the drive profiling tool's wrapper does: the
  /// tool is given the drive's comms settings and online state (it discovers the power system when it is shown,
  /// and again on Refresh).
  /// </summary>
  public partial class PowerSystemDiagToolConnectWrapper : ConnectToolView
  {
    public PowerSystemDiagToolConnectWrapper()
    {
      InitializeComponent();
    }

    public override void OnViewInitialised()
    {
      ToolControl.DefineCommsSettings(ConnectDevice.ConnectionSettings.Address.IsIPAddress, ConnectDevice.ConnectionSettings.Address.IPAddress, ConnectDevice.ConnectionSettings.ComPort, ConnectDevice.ConnectionSettings.BaudRate, ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);
      ToolControl.DriveOnLine(IsOnline);
    }

    public override void OnlineChanged()
    {
      ToolControl.DriveOnLine(IsOnline);
    }

    public override void OnViewClosed()
    {
      ToolControl.Close();
      Dispose();
    }
  }
}
