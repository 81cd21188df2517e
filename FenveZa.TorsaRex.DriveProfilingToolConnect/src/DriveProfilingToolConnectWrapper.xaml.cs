using FenveZa.Connect.Extensions;

namespace FenveZa.TorsaRex.DriveProfilingToolConnect
{
  /// <summary>
  /// Hosts the drive profiling tool as a Connect view, as the encoder comms tool's wrapper does. The tool
  /// models a drive offline, so the comms settings it is handed go unused.
  /// </summary>
  public partial class DriveProfilingToolConnectWrapper : ConnectToolView
  {
    public DriveProfilingToolConnectWrapper()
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

    /// <summary>
    /// The tool saves its inputs and closes its developer panel before the view is disposed.
    /// </summary>
    public override void OnViewClosed()
    {
      ToolControl.Close();
      Dispose();
    }
  }
}
