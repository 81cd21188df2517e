using System;
using System.Diagnostics.CodeAnalysis;
using FenveZa.Connection;
using FenveZa.Identification;

namespace FenveZa.Services.Devices.Connections
{
    /// <summary>
    /// Defines the communications settings that can be used when connecting to a drive
    /// </summary>
    public class ConnectionSettings
    {
        #region Fields

        private CommsAddress _address;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettings"/> class.
        /// </summary>
        public ConnectionSettings()
        {
            // Serial address on COM port 1 at 19200 baud; the meaning of the other arguments is
            // defined by CommsAddress.
            this._address = CommsAddress.CreateRTUAddress(1, -1, 1); 
            this.BaudRate = 19200;
            this.TargetCommsProtocol = TargetCommsProtocol.Undefined; 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettings"/> class.
        /// </summary>
        /// <param name="address">The CommsAddress.</param>
        public ConnectionSettings(CommsAddress address)
            : this()
        {
            // Runs after the parameterless constructor, so baud rate and target protocol keep
            // their defaults of 19200 and Undefined.
            this._address = address;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettings"/> class.
        /// </summary>
        /// <param name="address">The CommsAddress.</param>
        /// <param name="baudRate">The baud rate.</param>
        public ConnectionSettings(CommsAddress address, int baudRate)
            : this(address)
        {
            // Stored as given with no range check; only TryParse limits the baud rate to the four
            // supported values.
            this.BaudRate = baudRate;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettings"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="newAddress">An address to replace the address of the existing settings.</param>
        public ConnectionSettings(ConnectionSettings settings, CommsAddress newAddress = null)
        {
            // This constructor does not chain to the default one, so every field it skips keeps
            // its CLR default.
            this.BaudRate = settings.BaudRate;

            // A replacement address may point at a different drive, so the copied target protocol
            // is kept only when the address is unchanged; otherwise it stays at the enum's zero
            // value.
            if (newAddress == null)
            {
                this.TargetCommsProtocol = settings.TargetCommsProtocol;
            }

            // Assigning through the property raises CommsAddressChanged, but no handler can be
            // attached yet inside the constructor.
            this.Address = newAddress ?? new CommsAddress(settings.Address, -2); 
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the <see cref="Connection.CommsAddress"/> has changed since 
        /// it was last set.
        /// </summary>
        public event EventHandler CommsAddressChanged;

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        public CommsAddress Address
        {
            get
            {
                return this._address;
            }

            set
            {
                // Reference or operator equality as CommsAddress defines it; assigning an equal
                // address raises no event.
                if (this._address == value)
                {
                    return;
                }

                this._address = value;

                // Copied to a local so a handler removed on another thread between the null check
                // and the call cannot cause a null dereference.
                var comsAddressChanged = this.CommsAddressChanged;

                if (comsAddressChanged != null)
                {
                    comsAddressChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the protocol (<see cref="Protocol.RTU"/> or <see cref="Protocol.Ethernet"/>
        /// derived from the <see cref="Address"/>.
        /// </summary>
        public Protocol Protocol
        {
            get
            {
                // Any address that is not IP is treated as RTU; this throws if the address was set
                // to null.
                return this._address.IsIPAddress ? Protocol.Ethernet : Protocol.RTU;
            }
        }

        /// <summary>
        /// Gets or sets the target comms protocol.
        /// </summary>
        public TargetCommsProtocol TargetCommsProtocol { get; set; }

        /// <summary>
        /// Gets or sets the baud rate.
        /// </summary>
        /// <value>
        /// The baud rate.
        /// </value>
        public int BaudRate { get; set; }

        /// <summary>
        /// Gets the communications port being used (RTU only)
        /// </summary>
        public int ComPort
        {
            get
            {
                return this._address.ComPort;
            }
        }

        /// <summary>
        /// Gets or sets the baud rate enum value.
        /// </summary>
        public int BaudRateEnumValue
        {
            get
            {
                // Maps between a baud rate and its enum code: 19200->8, 38400->7, 57600->6,
                // 115200->5, then 9600->9 down to 300->14. Any other rate reads as 8, so a read
                // followed by a write turns an unlisted rate into 19200.
                if (this.BaudRate == 19200)
                {
                    return 8;
                }

                if (this.BaudRate == 38400)
                {
                    return 7;
                }

                if (this.BaudRate == 57600)
                {
                    return 6;
                }

                if (this.BaudRate == 115200)
                {
                    return 5;
                }

                if (this.BaudRate == 9600)
                {
                    return 9;
                }

                if (this.BaudRate == 4800)
                {
                    return 10;
                }

                if (this.BaudRate == 2400)
                {
                    return 11;
                }

                if (this.BaudRate == 1200)
                {
                    return 12;
                }

                if (this.BaudRate == 600)
                {
                    return 13;
                }

                if (this.BaudRate == 300)
                {
                    return 14;
                }

                return 8;
            }

            set
            {
                // The reverse of the getter's table; any unknown code sets 19200, the default
                // rate.
                if (value == 8)
                {
                    this.BaudRate = 19200;
                    return;
                }
                
                if (value == 7)
                {
                    this.BaudRate = 38400;
                    return;
                }

                if (value == 6)
                {
                    this.BaudRate = 57600;
                    return;
                }

                if (value == 5)
                {
                    this.BaudRate = 115200;
                    return;
                }

                if (value == 9)
                {
                    this.BaudRate = 9600;
                    return;
                }

                if (value == 10)
                {
                    this.BaudRate = 4800;
                    return;
                }

                if (value == 11)
                {
                    this.BaudRate = 2400;
                    return;
                }

                if (value == 12)
                {
                    this.BaudRate = 1200;
                    return;
                }

                if (value == 13)
                {
                    this.BaudRate = 600;
                    return;
                }

                if (value == 14)
                {
                    this.BaudRate = 300;
                    return;
                }

                this.BaudRate = 19200;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses <see cref="ConnectionSettings"/> from its <see cref="string"/> representation.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <returns>The parsed connection settings.</returns>
        public static ConnectionSettings Parse(string s)
        {
            ConnectionSettings connectionSettings;

            // Returns null rather than throwing, so callers must check the result.
            if (!TryParse(s, out connectionSettings))
            {
                return null;
            }

            return connectionSettings;
        }

        /// <summary>
        /// Tries to parse <see cref="ConnectionSettings"/> from its <see cref="string"/> representation.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="c">Resulting connection settings.</param>
        /// <returns><c>true</c> if connection settings can be correctly parsed; otherwise, false.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", Justification = "This is necessary for parsing")]
        public static bool TryParse(string s, out ConnectionSettings c)
        {
            CommsAddress commsAddress;

            // A plain address string, such as an IP address, is tried first and gets the default
            // baud rate.
            if (CommsAddress.TryParse(s, out commsAddress))
            {
                c = new ConnectionSettings(commsAddress);
                return true;
            }

            // Throws if s is null, because Split is called on it without a check.
            var parts = s.Split(new[] { ':' });

            // Supports COM<port>:<baud rate>:<bus address>
            // e.g., COM6:19200:001000128001
            // COM6 -> serial connection over port 6, COMx from 1..99
            // :19200 -> baud rate of 19200, supported baud rates 19200, 38400, 57600, 115200
            // 001000128001 -> bus address of the device
            if (parts.Length == 3 && s.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase))
            {
                int comPort;
                int baudRate;

                // Substring(3) drops the "COM" prefix already checked by StartsWith, so "COM6"
                // gives port 6; a port outside 1..99 or a baud rate that is not an integer fails
                // the parse.
                if (int.TryParse(parts[0].Substring(3), out comPort) && comPort >= 1 && comPort < 100 && int.TryParse(parts[1], out baudRate))
                {
                    // Only these four rates are accepted, even though BaudRateEnumValue also knows
                    // slower ones; any other rate falls through to the false result.
                    switch (baudRate)
                    {
                        case 19200:
                        case 38400:
                        case 57600:
                        case 115200:
                            // The bus address is parsed in the context of the COM port;
                            // commsAddress is passed by ref, keeping any value the first TryParse
                            // left in it.
                            if (CommsAddress.TryParse(parts[2], comPort, ref commsAddress))
                            {
                                c = new ConnectionSettings(commsAddress, baudRate);
                                return true;
                            }

                            break;
                    }
                }
            }

            c = null;
            return false;
        }

        /// <summary>
        /// Copies the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void Copy(ConnectionSettings settings)
        {
            // Assigning through the property raises CommsAddressChanged when the address differs.
            this.Address = settings.Address;
            this.BaudRate = settings.BaudRate;
            this.TargetCommsProtocol = settings.TargetCommsProtocol;
        }

        /// <summary>
        /// Returns a String that represents this instance.
        /// </summary>
        public override string ToString()
        {
            var address = this.Address;

            if (address.IsIPAddress)
            {
                return address.ToString();
            }

            // Produces the same COM<port>:<baud>:<address> form that TryParse reads, e.g.
            // COM6:19200:001000128001, so the string can be parsed back only if the rate is one of
            // the four accepted.
            return string.Format(
                "COM{0}:{1}:{2}",
                this.ComPort,
                this.BaudRate,
                address);
        }      

        #endregion
    }
}
