/*
 * Holds the settings for one connection (address, protocol, baud rate) and the event data for
 * address and status changes. ConnectionSettings keeps the protocol in step with the address:
 * every constructor, the Address setter and the BaudRate setter recompute it from the address's
 * Protocol, and setters raise ConnectionSettingsChanged only when a value actually changes.
 * BaudRateEnumValue converts in both directions between bits per second and the drive's numeric
 * baud-rate code. TryParse accepts the CommsAddress text form, or "COMn:baud:address", or
 * "CTNet:baud:address", and ToString builds text from whichever protocol is current.
 */
using System;


namespace FenveZa.Connection
{



    /// <summary>
    /// Carries only the new address; the caller must already know the old one if it needs it.
    /// </summary>
    public class UpdatedConnectionEventArgs : EventArgs
    {
        public CommsAddress NewConnectionAddress { get; private set; }
        public UpdatedConnectionEventArgs(CommsAddress newConnection)
        {
            NewConnectionAddress = newConnection;
        }
    }



    public class ConnectionSettings
    {
        public ConnectionSettings()
        {
            // Defaults are address 1 created by CreateRTUAddress at 19200 baud; the protocol is
            // read from that address rather than fixed here.
            _address = CommsAddress.CreateRTUAddress(1);
            _baudRate = 19200;
            TargetCommsProtocol = Identification.TargetCommsProtocol.Unknown;
            _protocol = _address.Protocol;
        }

        public ConnectionSettings(string address, int baudrate = 19200)
        {
            // The string goes straight to the CommsAddress constructor and the baud rate is stored
            // unchecked; TryParse is the path that validates text.
            _address = new CommsAddress(address);
            _baudRate = baudrate;
            TargetCommsProtocol = Identification.TargetCommsProtocol.Unknown;
            _protocol = _address.Protocol;
        }


        /// <summary>
        /// Chains to the parameterless constructor so baud rate 19200 and TargetCommsProtocol
        /// Unknown are set first; the default address is then replaced, and a null address throws
        /// when its Protocol is read.
        /// </summary>
        public ConnectionSettings(CommsAddress address)
            : this()
        {
            this._address = address;
            this._protocol = _address.Protocol;
        }

        /// <summary>
        /// Runs the address constructor first, then overrides its default 19200 with the given baud
        /// rate.
        /// </summary>
        public ConnectionSettings(CommsAddress address, int baudRate)
            : this(address)
        {
            this._baudRate = baudRate;
            this._protocol = _address.Protocol;
        }

        public ConnectionSettings(ConnectionSettings settings, CommsAddress newAddress = null)
        {
            this._baudRate = settings.BaudRate;
            // TargetCommsProtocol is copied only when the address is kept; with a new address it
            // stays at the enum's default value.
            if (newAddress == null)
            {
                // If someone's supplying a new address they'll probably not know the protocol
                this.TargetCommsProtocol = settings.TargetCommsProtocol;
            }
            // Without a new address a fresh CommsAddress is constructed from the source's address;
            // the protocol is then recomputed from it, so a protocol set directly on the source is
            // not carried over.
            this._address = newAddress ?? new CommsAddress(settings.Address);
            this._protocol = _address.Protocol;
        }

        /// <summary>
        /// Gets or sets the connection address.
        /// </summary>
        public CommsAddress Address
        {
            get { return _address; }
            set
            {
                // A new address also overwrites any protocol assigned through the Protocol setter,
                // and raises one change event.
                if (_address != value)
                {
                    _address = value;
                    _protocol = _address.Protocol;
                    RaiseConnectionSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the protocol. Note that the protocol will change
        /// with the CommsAddress.
        /// </summary>
        /// <value>The protocol.</value>
        public Protocol Protocol
        {
            get { return _protocol; }
            set
            {
                // The protocol can be set apart from the address, but the next Address or BaudRate
                // change replaces it with the address's protocol again.
                if (value == _protocol) { return; }
                _protocol = value;
                RaiseConnectionSettingsChanged();
            }
        }

        public Identification.TargetCommsProtocol TargetCommsProtocol { get; set; }

        /// <summary>
        /// Gets or sets the base rate (CT Net and RTU protocols only)
        /// </summary>
        public int BaudRate
        {
            get { return _baudRate; }
            set
            {
                if (value == _baudRate) { return; }
                _baudRate = value;
                // Changing the baud rate also resets the protocol from the address, discarding a
                // directly set value.
                _protocol = _address.Protocol;
                RaiseConnectionSettingsChanged();
            }
        }

        /// <summary>
        /// The com port - not valid for CTNet messages.
        /// </summary>
        /// <returns>The com port.</returns>
        /// <exception cref="CommsException">Thrown if the CommsMessage does not represent an RS232 address</exception>
        public int ComPort
        {
            get { return _address.ComPort; }
        }

        /// <summary>
        /// Raised by the Address, Protocol and BaudRate setters only on a real change, and by Copy
        /// every time.
        /// </summary>
        public event EventHandler ConnectionSettingsChanged;


		/// <summary>
		/// Maps the rate to the drive's code: 57600 reads as 6 and 1250000 as 2; any rate not in
		/// the table, such as 14400, reads as 8, the code for 19200.
		/// </summary>
		public int BaudRateEnumValue
		{
			get
			{
				// translation table for easy conversion between drive enum value and .Net comms baud rates
				switch (BaudRate)
				{
					case 19200:
						// 8	19200	19.200 kbits / sec	
						return 8;

					case 38400:
						// 7	38400	38.400 kbits / sec	
						return 7;

					case 57600:
						// 6	57600	57.600 kbits / sec	
						return 6;

					case 115200:
						// 5	115200	115.200 kbits / sec	
						return 5;

					case 5000000:
						// 0	5000000	5.000 Mbits / sec	
						return 0;

					case 2500000:
						// 1	2500000	2.500 Mbits / sec	
						return 1;

					// MinimumCTNetBaud is 1250000, the slowest of the three CTNet rates TryParse
					// accepts.
					case MinimumCTNetBaud:
						// 2	1250000	1.250 Mbits / sec	
						return 2;

					case 9600:
						// 9	9600	9.600 kbits / sec	
						return 9;

					case 4800:
						// 10	4800	4.800 kbits / sec	
						return 10;

					case 2400:
						// 11	2400	2.400 kbits / sec	
						return 11;

					case 1200:
						// 12	1200	1.200 kbits / sec	
						return 12;

					case 600:
						// 13	600	600 bits / sec	
						return 13;

					case 300:
						// 14	300	300 bits / sec	
						return 14;
				}

				// Not one of the valid rates, so return 19200
				return 8;
			}
			// Writes through BaudRate, so the change event fires only if the rate differs; an
			// unlisted code such as 3, 4 or 15 sets 19200.
			set
			{
				switch (value)
				{
					case 8:
						// 8	19200	19.200 kbits / sec	
						BaudRate = 19200;
						break;
					case 7:
						// 7	38400	38.400 kbits / sec	
						BaudRate = 38400;
						break;
					case 6:
						// 6	57600	57.600 kbits / sec	
						BaudRate = 57600;
						break;

					case 5:
						// 5	115200	115.200 kbits / sec	
						BaudRate = 115200;
						break;

					case 9:
						// 9	9600	9.600 kbits / sec	
						BaudRate = 9600;
						break;
					case 10:
						// 10	4800	4.800 kbits / sec	
						BaudRate = 4800;
						break;
					case 11:
						// 11	2400	2.400 kbits / sec	
						BaudRate = 2400;
						break;
					case 12:
						// 12	1200	1.200 kbits / sec	
						BaudRate = 1200;
						break;
					case 13:
						// 13	600	600 bits / sec	
						BaudRate = 600;
						break;
					case 14:
						// 14	300	300 bits / sec	
						BaudRate = 300;
						break;

					case 0:
						// 0	5000000	5.000 Mbits / sec	
						BaudRate = 5000000;
						break;

					case 1:
						// 1	2500000	2.500 Mbits / sec	
						BaudRate = 2500000;
						break;

					case 2:
						// 2	1250000	1.250 Mbits / sec	
						BaudRate = MinimumCTNetBaud;
						break;

					default:
						// Not one of the valid rates, so default to 19200
						BaudRate = 19200;
						break;

				}
			}
		}
               
        /// <summary>
        /// Returns null instead of throwing when the text is not recognised.
        /// </summary>
        public static ConnectionSettings Parse(string s)
        {
            ConnectionSettings c;
            TryParse(s, out c);
            return c;
        }

        public static bool TryParse(string s, out ConnectionSettings c)
        {
            CommsAddress c_address;

            // The CommsAddress text form is tried first; the COM and CTNet forms are tried only if
            // it fails.
            if (CommsAddress.TryParse(s, out c_address))
            {
                c = new ConnectionSettings(c_address);
                return true;
            }
            string[] substrings = s.Split(':');

            // Both fallback forms need exactly three colon-separated parts.
            if (substrings.Length == 3)
            {
                if (s.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase))
                {
                    int comport, baudrate;
                    // For "COM3:38400:5" the port is 3, taken after the "COM" prefix, and must be
                    // 1 to 99; the baud rate must be one of the four below, so 9600 is rejected
                    // here though BaudRateEnumValue maps it.
                    if (int.TryParse(substrings[0].Substring(3), out comport) &&
                        (comport >= 1) && (comport < 100) &&
                        int.TryParse(substrings[1], out baudrate))
                    {
                        switch (baudrate)
                        {
                            // Let's be semi-strict for now
                            case 19200:
                            case 38400:
                            case 57600:
                            case 115200:
                                if (CommsAddress.TryParse(substrings[2], comport, out c_address))
                                {
                                    c = new ConnectionSettings(c_address, baudrate);
                                    return true;
                                }
                                break;
                        }

                    }
                }
                else
                {
                    // It may be a CTNet address of the form CTNet:<baudrate>:<address:1-254>
                    int baudrate;
                    // For "CTNet:2500000:12" the node is 12 at 2.5 Mbit/s; the rate must be one of
                    // the three CTNet rates and the node 1 to 254.
                    if (substrings.Length == 3 &&
                        String.Equals(substrings[0], "CTNet", StringComparison.InvariantCultureIgnoreCase) &&
                        int.TryParse(substrings[1], out baudrate))
                    {
                        // let's be semi-strict for now
                        if ((baudrate == 5000000) || (baudrate == 2500000) || (baudrate == 1250000))
                        {
                            int address;
                            if (int.TryParse(substrings[2], out address) &&
                                address > 0 && address < 255)
                            {
                                c = new ConnectionSettings(new CommsAddress(address, 0, 0), baudrate);
                                return true;
                            }
                        }
                    }
                }
            }
            // Every failing path falls through to here, leaving c null.
            c = null;
            return false;
        }

        /// <summary>
        /// Unlike the copy constructor, this assigns the source's address object and protocol as
        /// they are, and raises the change event even when nothing differs.
        /// </summary>
        public void Copy(ConnectionSettings settings)
        {
            _address = settings.Address;
            _baudRate = settings.BaudRate;
            _protocol = settings.Protocol;
            TargetCommsProtocol = settings.TargetCommsProtocol;
            RaiseConnectionSettingsChanged();
        }

        public override string ToString()
        {
            // Switches on Protocol, which may differ from the address's own protocol if it was set
            // directly; any protocol not listed, such as None, gives "Unknown protocol".
            switch (Protocol)
            {
                case Protocol.RTU:
                    return string.Format("COM{0}:{1}:{2}", ComPort, BaudRate, Address);

                case Protocol.CTNet:
                    return string.Format("CTNet:{0}:{1}", BaudRate, Address);

                case Protocol.Ethernet:
                    return Address.DisplayString;

                case Protocol.BluetoothLE:
                    return Address.DisplayString;

                case Protocol.TwinCATADS:
                    return Address.DisplayString;

                case Protocol.USB:
                    return Address.DisplayString;

                case Protocol.NFC:
                    return Address.DisplayString;
            }
            return "Unknown protocol";
        }

        #region Internal fields and properties

        private void RaiseConnectionSettingsChanged()
        {
            // The null-conditional call means raising with no subscribers does nothing.
            ConnectionSettingsChanged?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// These initial values are overwritten by every constructor.
        /// </summary>
        private CommsAddress _address = null;
        private Protocol _protocol = Protocol.None;
        private int _baudRate = 0;
        private const int MinimumCTNetBaud = 1250000;


        #endregion
    }


    /// <summary>
    /// Event arguments for <see cref="IConnection.ConnectionStatusChangedEvent"/>
    /// </summary>
    public sealed class ConnectionStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both statuses are fixed here, since their setters are private.
        /// </summary>
        public ConnectionStatusChangedEventArgs(ConnectionStatus oldStatus, ConnectionStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }
          
          public ConnectionStatus OldStatus
        {
            get;
            private set;
        }
        
        public ConnectionStatus NewStatus {
            get;
            private set;
        }
    }

}
