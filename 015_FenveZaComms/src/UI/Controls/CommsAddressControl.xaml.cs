/*
 * Edits a device communications address either as an Ethernet IP address or as a serial RTU
 * address with a baud rate and COM port, and both forms carry a slot number. The control keeps
 * three things in step: a composite Address, a Protocol, and separate field properties. Its static
 * change callbacks move values both ways. A change to any field rebuilds Address or Protocol, and
 * a new Address or Protocol is split back into the fields. ActualProtocol decides which set of
 * fields feeds Address. The callbacks set each other's properties, and equality checks end the
 * cycles. Whether the serial port exists is checked against the list from ComPortHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using FenveZa.CommsServer;
using FenveZa.Connection;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Comms.UI.Controls
{
    /// <summary>
    /// Interaction logic for CommsAddressControl.xaml
    /// </summary>
    public partial class CommsAddressControl : System.Windows.Controls.UserControl, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Range that the validation indexer accepts for typed COM port text. Both ends are
        /// inclusive.
        /// </summary>
        private const int MinComPort = 1;
        private const int MaxComPort = 255;

        /// <summary>
        /// Has no change callback, so setting it never touches the other properties here.
        /// </summary>
        public static readonly DependencyProperty AllowProtocolChangeProperty =
            DependencyProperty.Register(nameof(AllowProtocolChange), typeof(bool), typeof(CommsAddressControl),
                new PropertyMetadata(true));

        /// <summary>
        /// Defaults to Ethernet. OnProtocolChanged copies the baud rate and port of a new serial
        /// value into BaudRate and ComPort.
        /// </summary>
        public static readonly DependencyProperty ProtocolProperty = DependencyProperty.Register(nameof(Protocol),
            typeof(Protocol), typeof(CommsAddressControl),
            new PropertyMetadata(Protocol.EthernetProtocol(), OnProtocolChanged));

        /// <summary>
        /// Chooses whether the IP field or the RTU field feeds Address. Its ETHERNET default
        /// matches the default Protocol.
        /// </summary>
        public static readonly DependencyProperty ActualProtocolProperty = DependencyProperty.Register(
            nameof(ActualProtocol), typeof(Protocol.T_PROTOCOL), typeof(CommsAddressControl),
            new UIPropertyMetadata(Protocol.T_PROTOCOL.ETHERNET, OnActualProtocolPropertyChanged));

        /// <summary>
        /// Binds two-way by default, so a bound source receives each Address that is rebuilt from
        /// the fields. Journal lets WPF navigation journalling keep the value.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(nameof(Address),
            typeof(CommsAddress), typeof(CommsAddressControl),
            new FrameworkPropertyMetadata(
                CommsAddress.CreateIPAddressWithOption(new IPAddress(1677830336L), 0),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal,
                OnAddressChanged));

        /// <summary>
        /// A change rebuilds Address only while Address is IP-based.
        /// </summary>
        public static readonly DependencyProperty IPAddressProperty = DependencyProperty.Register(nameof(IPAddress),
            typeof(IPAddress), typeof(CommsAddressControl),
            new PropertyMetadata(IPAddress.Parse("192.168.1.100"), OnIPAddressChanged));

        /// <summary>
        /// A change rebuilds Address only while ActualProtocol is RTU.
        /// </summary>
        public static readonly DependencyProperty RtuAddressProperty = DependencyProperty.Register(nameof(RtuAddress),
            typeof(int), typeof(CommsAddressControl),
            new PropertyMetadata(1, OnRtuAddressChanged));

        /// <summary>
        /// A change rebuilds Protocol as serial from the current ComPort and the new rate.
        /// </summary>
        public static readonly DependencyProperty BaudRateProperty = DependencyProperty.Register(nameof(BaudRate),
            typeof(int), typeof(CommsAddressControl), new PropertyMetadata(19200, OnBaudRateChanged));

        /// <summary>
        /// A change rebuilds Protocol as serial and recomputes ComPortPresent.
        /// </summary>
        public static readonly DependencyProperty ComPortProperty = DependencyProperty.Register(nameof(ComPort),
            typeof(int), typeof(CommsAddressControl), new PropertyMetadata(1, OnComPortChanged));

        public static readonly DependencyProperty ShowTcpPortProperty = DependencyProperty.Register(
            nameof(ShowTcpPort),
            typeof(bool), typeof(CommsAddressControl),
            new PropertyMetadata(false));

        /// <summary>
        /// Raw port text typed by the user. The IDataErrorInfo indexer checks it and copies a valid
        /// number into ComPort.
        /// </summary>
        public static readonly DependencyProperty ComPortTextProperty = DependencyProperty.Register(
            nameof(ComPortText),
            typeof(string), typeof(CommsAddressControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Read-only to outside code. Only OnComPortChanged and UpdateComPort set it, through this
        /// key, to true when the port number is among those ComPortHelper lists.
        /// </summary>
        private static readonly DependencyPropertyKey ComPortPresentPropertyKey =
            DependencyProperty.RegisterReadOnly("ComPortPresent", typeof(bool), typeof(CommsAddressControl),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ComPortPresentProperty = ComPortPresentPropertyKey.DependencyProperty;

        
        /// <summary>
        /// Backing field for Slot. It is a plain field with no change callback and starts at 0.
        /// </summary>
        private int _slot;

        public CommsAddressControl()
        {
            this.InitializeComponent();
            // Points the inner grid's bindings at the control itself. The control's own
            // DataContext stays inherited, so outer bindings on its properties still resolve.
            this.MainGrid.DataContext = this;
        }

        public bool AllowProtocolChange
        {
            get => (bool)this.GetValue(AllowProtocolChangeProperty);
            set => this.SetValue(AllowProtocolChangeProperty, value);
        }

        public Protocol Protocol
        {
            get => (Protocol)this.GetValue(ProtocolProperty);
            set => this.SetValue(ProtocolProperty, value);
        }

        public CommsAddress Address
        {
            get => (CommsAddress)this.GetValue(AddressProperty);
            set => this.SetValue(AddressProperty, value);
        }

        public Protocol.T_PROTOCOL ActualProtocol
        {
            get => (Protocol.T_PROTOCOL)this.GetValue(ActualProtocolProperty);
            set => this.SetValue(ActualProtocolProperty, value);
        }

        public int RtuAddress
        {
            get => (int)this.GetValue(RtuAddressProperty);
            set => this.SetValue(RtuAddressProperty, value);
        }

        public IPAddress IPAddress
        {
            get => (IPAddress)this.GetValue(IPAddressProperty);
            set => this.SetValue(IPAddressProperty, value);
        }

        public int ComPort
        {
            get => (int)this.GetValue(ComPortProperty);
            set => this.SetValue(ComPortProperty, value);
        }

        public string ComPortText
        {
            get => (string)GetValue(ComPortTextProperty);
            set => SetValue(ComPortTextProperty, value);
        }
        
        public bool ComPortPresent
        {
            get => (bool)GetValue(ComPortPresentProperty);
            private set => SetValue(ComPortPresentPropertyKey, value);
        }

        public int BaudRate
        {
            get => (int)this.GetValue(BaudRateProperty);
            set => this.SetValue(BaudRateProperty, value);
        }

        public bool ShowTcpPort
        {
            get => (bool) this.GetValue(ShowTcpPortProperty);
            set => this.SetValue(ShowTcpPortProperty, value);
        }

        /// <summary>
        /// Protocol kinds offered to the user, in the order Ethernet then RTU.
        /// </summary>
        public IEnumerable<Protocol.T_PROTOCOL> Protocols
        {
            get
            {
                yield return Protocol.T_PROTOCOL.ETHERNET;
                yield return Protocol.T_PROTOCOL.RTU;
            }
        }

        /// <summary>
        /// Fixed choice list. The default BaudRate of 19200 is its first entry.
        /// </summary>
        public IEnumerable<int> AvailableBaudRates
        {
            get
            {
                yield return 19200;
                yield return 38400;
                yield return 57600;
                yield return 115200;
            }
        }

        /// <summary>
        /// Queried again on every read, so a port that appears later is found by the next presence
        /// check.
        /// </summary>
        public IEnumerable<int> AvailableComPorts
        {
            get { return ComPortHelper.GetPorts().Select(p => p.PortNumber); }
        }

        /// <summary>
        /// Setting a new slot rebuilds Address with the same primary address and the new option
        /// value. Setting the current value does nothing, which ends the cycle when
        /// OnAddressChanged writes Slot back.
        /// </summary>
        public int Slot
        {
            get => this._slot;
            set
            {
                if (this._slot == value)
                {
                    return;
                }

                this._slot = value;
                Address = new CommsAddress(Address, value);
            }
        }

        public string LabelSharedSizeGroup { get; set; }

        private static void OnAddressChanged(DependencyObject dependencyObject,
                                                                DependencyPropertyChangedEventArgs
                                                                    dependencyPropertyChangedEventArgs)
        {
            var control = (CommsAddressControl)dependencyObject;
            // A null Address is ignored, and every field keeps its value.
            if (dependencyPropertyChangedEventArgs.NewValue == null)
            {
                return;
            }
            var address = (CommsAddress)dependencyPropertyChangedEventArgs.NewValue;

            if (address.IsIPBased)
            {
                // Writing ActualProtocol first can fire OnActualProtocolPropertyChanged, which
                // rebuilds Address from fields that still hold old values. The field write and the
                // Slot write after it then bring Address back to the incoming values.
                control.ActualProtocol = Protocol.T_PROTOCOL.ETHERNET;
                control.IPAddress = address.IpAddress;
            }
            else
            {
                control.ActualProtocol = Protocol.T_PROTOCOL.RTU;
                control.RtuAddress = address.PrimaryAddressAsInteger;
            }
            control.Slot = address.OptionAddressAsInteger;
        }

        private static void OnComPortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CommsAddressControl)d;
            // Builds a serial protocol from the new port and the current baud rate. For example,
            // port 3 with BaudRate 19200 gives RTUProtocol(3, BaudRate.Convert(19200)). Presence
            // is then checked against the port that this protocol holds.
            control.Protocol = Protocol.RTUProtocol((int)e.NewValue, FenveZa.CommsServer.BaudRate.Convert(control.BaudRate));
            control.ComPortPresent = control.AvailableComPorts.Contains(control.Protocol.ComPort);
        }

        private static void OnBaudRateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CommsAddressControl)d;
            // Presence is not rechecked here because the port is unchanged.
            control.Protocol = Protocol.RTUProtocol(control.ComPort, FenveZa.CommsServer.BaudRate.Convert((int)e.NewValue));
        }

        private static void OnIPAddressChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (CommsAddressControl)dependencyObject;
            // Skips rebuilding when OnAddressChanged has just copied this same IP out of Address,
            // which stops the cycle. While Address is serial, the new IP is only stored for a
            // later switch to Ethernet.
            if (control.Address.IsIPBased && !control.Address.IpAddress.Equals((IPAddress)dependencyPropertyChangedEventArgs.NewValue))
            {
                control.Address = CommsAddress.CreateIPAddressWithOption((IPAddress)dependencyPropertyChangedEventArgs.NewValue, control.Slot);
            }
        }

        private static void OnRtuAddressChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (CommsAddressControl)dependencyObject;
            // While Ethernet is active, the RTU value is only stored for a later switch to serial.
            if (control.ActualProtocol == Protocol.T_PROTOCOL.RTU)
            {
                control.Address = CommsAddress.CreateRTUAddressWithOption((int)dependencyPropertyChangedEventArgs.NewValue, control.Slot);
            }
        }

        /// <summary>
        /// Returns early when the protocol kind is unchanged and, for serial, the port and baud
        /// rate already match the fields, so a new Ethernet protocol replacing an old one does
        /// nothing here. Setting ActualProtocol, BaudRate or ComPort re-enters this method with a
        /// Protocol built from the fields. That nested call stops at the equality check. The lines
        /// after it then copy the real baud rate and port from newProtocol into the fields.
        /// </summary>
        private static void OnProtocolChanged(DependencyObject dependencyObject,
                                                                DependencyPropertyChangedEventArgs
                                                                    dependencyPropertyChangedEventArgs)
        {
            var control = (CommsAddressControl)dependencyObject;
            var newProtocol = (Protocol)dependencyPropertyChangedEventArgs.NewValue;
            if (control.ActualProtocol == newProtocol.Value && (newProtocol.Value != Protocol.T_PROTOCOL.RTU ||
                (newProtocol.ComPort == control.ComPort && newProtocol.BaudRate == FenveZa.CommsServer.BaudRate.Convert(control.BaudRate))))
            {
                return;
            }

            // If this changes ActualProtocol, OnActualProtocolPropertyChanged runs and also
            // rebuilds Address from the fields.
            control.ActualProtocol = newProtocol.Value;
            if (newProtocol.Value == Protocol.T_PROTOCOL.RTU)
            {
                // The baud rate is set before the port. Each write re-enters through
                // OnBaudRateChanged or OnComPortChanged, which rebuild Protocol from the fields.
                control.BaudRate = FenveZa.CommsServer.BaudRate.ToInt(newProtocol.BaudRate);
                control.UpdateComPort(newProtocol.ComPort);
            }
        }

        private static void OnActualProtocolPropertyChanged(DependencyObject dependencyObject,
                                                                DependencyPropertyChangedEventArgs
                                                                    dependencyPropertyChangedEventArgs)
        {
            var control = (CommsAddressControl)dependencyObject;
            // Switching kind rebuilds both Protocol and Address from the fields last entered for
            // that kind, plus the current Slot. Switching back and forth therefore restores each
            // side's earlier entries.
            if ((Protocol.T_PROTOCOL)dependencyPropertyChangedEventArgs.NewValue == Protocol.T_PROTOCOL.RTU)
            {
                control.Protocol = Protocol.RTUProtocol(control.ComPort, FenveZa.CommsServer.BaudRate.Convert(control.BaudRate));
                control.Address = new CommsAddress(control.RtuAddress, control.Slot);
            }
            else
            {
                control.Protocol = Protocol.EthernetProtocol();
                control.Address = CommsAddress.CreateIPAddressWithOption(control.IPAddress, control.Slot);
            }
        }

        /// <summary>
        /// Sets ComPort first, which rebuilds Protocol through OnComPortChanged, so the presence
        /// check below reads the port of the rebuilt Protocol.
        /// </summary>
        private void UpdateComPort(int port)
        {
            ComPort = port;
            ComPortText = port.ToString();
            ComPortPresent = AvailableComPorts.Contains(Protocol.ComPort);
        }

        /// <summary>
        /// Leaves any non-zero value unchanged and turns zero into 6160.
        /// </summary>
        private static object OnCoerceTcpPort(DependencyObject d, object basevalue)
        {
            if ((int) basevalue != 0)
                return basevalue;

            return 6160;
        }

        /// <summary>
        /// Checks only the ComPortText column; every other column reports no error. Text such as
        /// "abc", "0" or "256" returns InvalidComPort and leaves ComPort unchanged. Text such as
        /// "7" passes and is written to ComPort, so validation itself triggers OnComPortChanged.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.this[string columnName]
        {
            get
            {
                if (columnName != "ComPortText") return null;
                if (!int.TryParse(ComPortText, out int port) || port < MinComPort || port > MaxComPort)
                {
                    return Strings.SR.InvalidComPort;
                }

                ComPort = port;

                return null;
            }
        }

        /// <summary>
        /// The object-level error is always empty. Errors are reported per property only.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.Error => string.Empty;
    }
}
