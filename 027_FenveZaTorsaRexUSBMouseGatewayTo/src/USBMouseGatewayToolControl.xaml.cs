/*
 * Turns the pointer, wheel and buttons over a pad area into fractions from 0 to 1 and passes each
 * one to the gateway input of the same name. A toggle button starts the gateway, connecting to the
 * drive first, and stops it again, disconnecting. The button is enabled only while the host
 * reports the drive online. While the gateway is active, every input row is checked when it starts
 * and checked again whenever that row's menu, parameter or auto-range setting changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.USBMouseGatewayTool
{
    /// <summary>
    /// The USB mouse gateway tool: while the gateway is active, the mouse over the pad (its position, wheel and
    /// buttons) drives the parameters its input rows name, through 020's DriveAccess.
    /// </summary>
    public partial class USBMouseGatewayToolControl : UserControl, ToolInterface
    {
        /// <summary>Wheel notches from one end of its travel to the other (chosen).</summary>
        private const int WheelNotches = 20;

        private readonly MouseGateway _gateway = new MouseGateway(new DriveAccess());
        private int _wheel;

        public USBMouseGatewayToolControl()
        {
            InitializeComponent();
            // The grid edits the gateway's own input objects, so edits reach the gateway directly
            // and raise the PropertyChanged handled below.
            InputsGrid.ItemsSource = _gateway.Inputs;
            foreach (var input in _gateway.Inputs)
            {
                input.PropertyChanged += Input_PropertyChanged;
            }
        }

        public void DefineCommsSettings(bool EthernetConnection, string IPAddress, int ComPortNumber, int BaudRate, int nodeAddress)
        {
            _gateway.Comms.DefineCommsSettings(EthernetConnection, IPAddress, ComPortNumber, BaudRate, nodeAddress);
        }

        public void DriveOnLine(bool OnLine)
        {
            _gateway.Comms.DriveOnlineInConnect = OnLine;
            if (!OnLine)
            {
                // Unchecking raises GatewayButton_Unchecked, which stops an active gateway and
                // disconnects before the button is disabled.
                GatewayButton.IsChecked = false;
            }
            GatewayButton.IsEnabled = OnLine;
            StatusText.Text = OnLine ? "Gateway stopped" : "Drive is not online";
        }

        public void Close()
        {
            GatewayButton.IsChecked = false;
        }

        public bool IsApplicationActive()
        {
            return _gateway.Active;
        }

        public string GetVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        public void SetCommandLineArguments(string[] Arg)
        {
        }

        private void GatewayButton_Checked(object sender, RoutedEventArgs e)
        {
            // Connects before marking the gateway active and checking the rows.
            _gateway.Comms.ConnectToDrive();
            _gateway.Active = true;
            foreach (var input in _gateway.Inputs)
            {
                _gateway.Check(input);
            }
            StatusText.Text = "Gateway active";
        }

        private void GatewayButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only an active gateway disconnects, so unchecking a button that never started the
            // gateway leaves the connection alone.
            if (_gateway.Active)
            {
                _gateway.Active = false;
                _gateway.Comms.DisconnectFromDrive();
            }
            StatusText.Text = _gateway.Comms.DriveOnlineInConnect ? "Gateway stopped" : "Drive is not online";
        }

        /// <summary>A row given another parameter or range setting is checked against the drive again.</summary>
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_gateway.Active && (e.PropertyName == "Menu" || e.PropertyName == "Parameter" || e.PropertyName == "AutoRangeEnabled"))
            {
                _gateway.Check((InputData)sender);
            }
        }

        private void MousePad_MouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(MousePad);
            // Math.Max(1, ...) keeps the division defined before layout gives the pad a size; X
            // runs from 0 at the left edge to 1 at the right, e.g. 50 on a 200-wide pad gives
            // 0.25.
            Move(MouseGateway.X, position.X / Math.Max(1, MousePad.ActualWidth));
            // Inverted so the bottom edge gives 0 and the top gives 1.
            Move(MouseGateway.Y, 1 - (position.Y / Math.Max(1, MousePad.ActualHeight)));
        }

        private void MousePad_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Integer division counts whole notches: a delta of 120 moves one step and smaller
            // deltas move none. The count stays within 0 to 20, so from 19 a delta of 240 stops at
            // 20 and sends 1.0.
            _wheel = Math.Max(0, Math.Min(WheelNotches, _wheel + (e.Delta / Mouse.MouseWheelDeltaForOneLine)));
            Move(MouseGateway.Wheel, (double)_wheel / WheelNotches);
        }

        private void MousePad_MouseButton(object sender, MouseButtonEventArgs e)
        {
            // Only the left, right and middle buttons map to inputs; any other button gives null
            // and is ignored, and a press sends 1 while a release sends 0.
            string input = e.ChangedButton == MouseButton.Left ? MouseGateway.LeftButton
                : e.ChangedButton == MouseButton.Right ? MouseGateway.RightButton
                : e.ChangedButton == MouseButton.Middle ? MouseGateway.MiddleButton : null;
            if (input != null)
            {
                Move(input, e.ButtonState == MouseButtonState.Pressed ? 1 : 0);
            }
        }

        private void Move(string input, double position)
        {
            _gateway.Move(_gateway.Input(input), position);
        }
    }
}
