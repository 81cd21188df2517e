/*
 * Bridges the host's Connect view lifecycle to the embedded cyclic torque compensation tool
 * control. When the view is initialised, and again each time the drive comes online, it copies the
 * device's connection settings into the tool and then reports the online state. These settings are
 * the IP or serial address, COM port, baud rate and primary address. Going offline only reports
 * the state. Closing the view closes the tool and then disposes the wrapper.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Connect.Extensions;
using FenveZa.TorsaRex.CyclicTorqueCompensationTool;

namespace FenveZa.TorsaRex.CyclicTorqueCompensationConnect
{
    public partial class CyclicTorqueCompensationToolConnectWrapper : ConnectToolView
    {
        /// <summary>
        /// Initializes a new instance of the CyclicTorqueCompensationToolConnectWrapper class.
        /// </summary>
        public CyclicTorqueCompensationToolConnectWrapper()
        {
            InitializeComponent();
        }

        public override void OnViewInitialised()
        {
            // Comms settings go to the tool before it is told whether the drive is online, so it already
            // has an address and port to use.
            this.ToolControl.DefineCommsSettings(this.ConnectDevice.ConnectionSettings.Address.IsIPAddress,
                                                   this.ConnectDevice.ConnectionSettings.Address.IPAddress,
                                                   this.ConnectDevice.ConnectionSettings.ComPort,
                                                   this.ConnectDevice.ConnectionSettings.BaudRate,
                                                   this.ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);

            this.ToolControl.DriveOnLine(this.IsOnline);
        }

        /// <summary>
        /// Settings are sent again on every change to online, so the tool uses the address and port
        /// the device holds at that moment rather than the values captured at initialisation.
        /// </summary>
        public override void OnlineChanged()
        {
            if (this.IsOnline)
            {
                ToolControl.DefineCommsSettings(this.ConnectDevice.ConnectionSettings.Address.IsIPAddress,
                                                   this.ConnectDevice.ConnectionSettings.Address.IPAddress,
                                                   this.ConnectDevice.ConnectionSettings.ComPort,
                                                   this.ConnectDevice.ConnectionSettings.BaudRate,
                                                   this.ConnectDevice.ConnectionSettings.Address.PrimaryAddressAsInteger);
                ToolControl.DriveOnLine(true);
            }
            else
            {
                ToolControl.DriveOnLine(false);
            }
        }

        /// <summary>
        /// The tool is closed before the wrapper disposes itself, so the tool's shutdown runs while
        /// the view is still intact.
        /// </summary>
        public override void OnViewClosed()
        {
            this.ToolControl.Close();
            this.Dispose();
        }
    }
}
