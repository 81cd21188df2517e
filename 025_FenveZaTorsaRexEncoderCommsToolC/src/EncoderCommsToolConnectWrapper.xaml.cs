using FenveZa.Connect.Extensions;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using FenveZa.TorsaRex.EncoderCommsTool;
using FenveZa.Common.Utils;
using Microsoft.Win32;



namespace FenveZa.TorsaRex.EncoderCommsToolConnect
{
  /// <summary>
  /// Interaction logic for EncoderCommsToolConnectWrapper.xaml
  /// </summary>
  public partial class EncoderCommsToolConnectWrapper : ConnectToolView
  {
    public EncoderCommsToolConnectWrapper()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The settings are handed over before DriveOnLine, so the tool already has the address,
    /// port and baud rate when it is told whether the drive is online.
    /// </summary>
    public override void OnViewInitialised()
    {
      ToolControl.DefineCommsSettings(ConnectDevice.ConnectionSettings.Address.IsIPAddress, ConnectDevice.ConnectionSettings.Address.IPAddress, ConnectDevice.ConnectionSettings.ComPort, ConnectDevice.ConnectionSettings.BaudRate, ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);
      ToolControl.DriveOnLine(IsOnline);
    }

    /// <summary>
    /// The settings are read again on every change to online, so changes made since the view opened
    /// reach the tool. Going offline only clears the online flag.
    /// </summary>
    public override void OnlineChanged()
    {
      if (IsOnline)
      {
        ToolControl.DefineCommsSettings(ConnectDevice.ConnectionSettings.Address.IsIPAddress, ConnectDevice.ConnectionSettings.Address.IPAddress, ConnectDevice.ConnectionSettings.ComPort, ConnectDevice.ConnectionSettings.BaudRate, ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);
        ToolControl.DriveOnLine(true);
      }
      else
        ToolControl.DriveOnLine(false);
    }

    /// <summary>
    /// The tool is closed before the view is disposed, while its control is still in place.
    /// </summary>
    public override void OnViewClosed()
    {
      ToolControl.Close();
      Dispose();
    }
  }
}
