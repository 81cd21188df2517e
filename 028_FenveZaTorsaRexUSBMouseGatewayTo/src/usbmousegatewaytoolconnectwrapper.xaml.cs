/*
 * Hosts the tool control inside a ConnectToolView and keeps it in step with the connected device.
 * On initialisation and on each switch to online, it passes the device's address kind, IP address,
 * COM port, baud rate and primary address to ToolControl, then reports the online state. Going
 * offline only reports the state. Closing the view closes the control, then disposes the wrapper.
 */
using FenveZa.TorsaRex.USBMouseGatewayTool;
using FenveZa.Connect.Extensions;

namespace FenveZa.TorsaRex.USBMouseGatewayToolConnect
{
    /// <summary>
    /// Interaction logic for USBMouseGatewayToolConnectWrapper.xaml
    /// </summary>
    public partial class USBMouseGatewayToolConnectWrapper : ConnectToolView
    {
        public USBMouseGatewayToolConnectWrapper()
        {
            InitializeComponent();
        }

        public override void OnViewInitialised()
        {
            // Settings go in before DriveOnLine, so the control already holds address, port,
            // baud rate and node address when told whether the drive is online.
            ToolControl.DefineCommsSettings(ConnectDevice.ConnectionSettings.Address.IsIPAddress, ConnectDevice.ConnectionSettings.Address.IPAddress, ConnectDevice.ConnectionSettings.ComPort, ConnectDevice.ConnectionSettings.BaudRate, ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);
            ToolControl.DriveOnLine(IsOnline);
        }

        public override void OnlineChanged()
        {
            if (IsOnline)
            {
                // Settings are read again on each return to online, so any change to the device's
                // connection made while offline reaches the control.
                ToolControl.DefineCommsSettings(ConnectDevice.ConnectionSettings.Address.IsIPAddress, ConnectDevice.ConnectionSettings.Address.IPAddress, ConnectDevice.ConnectionSettings.ComPort, ConnectDevice.ConnectionSettings.BaudRate, ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);
                ToolControl.DriveOnLine(true);
            }
            else
            {
                // The control keeps the last comms settings it was given.
                ToolControl.DriveOnLine(false);
            }
        }

        public override void OnViewClosed()
        {
            ToolControl.Close();
            Dispose();
        }
    }
}
