/*
 * Tracks one device being scoped: its connection settings, series address, requested data IDs,
 * setup state and the comms objects that serve it. The scope method starts as EMBEDDED_SCOPE and
 * moves one way to ECMP_READS, either when a Bluetooth address is assigned or through
 * MoveToNextScopeMethod. Stop shuts down whichever comms object is attached.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using FenveZa.Common;
using FenveZa.CommsServer;
using FenveZa.Connection;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Scope
{
    class ECMPDevice
    {
        public enum T_SCOPE_METHOD
        {
            EMBEDDED_SCOPE,
            ECMP_READS
        };

        public enum T_DEVICE_STATE
        {
            PRE_SETUP,
            VERSION_CHECK,
            SETUP,
            RUNNING,
            FAILED
        }

        public int PreviousRequestEndIndex { get; set; }

        private SeriesAddress _seriesAddress;
        public SeriesAddress Address
        {
            get
            {
                return _seriesAddress;
            }
            // Assigning an address that resolves to a Bluetooth CommsAddress forces ECMP_READS;
            // other or null addresses leave ScopeMethod unchanged.
            set
            {
                _seriesAddress = value;
                var thisAddress = CommsAddress;
                if (thisAddress != null)
                {
                    if (thisAddress.IsBluetoothAddress)
                    {
                        ScopeMethod = T_SCOPE_METHOD.ECMP_READS;
                    }
                }
            }
        }
        public CommsAddress CommsAddress
        {
            get
            {
                // Null when Address is null or is not a CommsSeriesAddress.
                return (Address as CommsSeriesAddress)?.Address;
            }
        }

        ConnectionSettings _connectionSettings = null;

        /// <summary>
        /// Builds a protocol from the stored connection settings. Null settings or an unlisted
        /// protocol value give null, and a Custom protocol with no registered match for this
        /// address falls back to the default RTU protocol.
        /// </summary>
        Protocol CreateProtocolObject()
        {
            Protocol protocol = null;

            if (_connectionSettings != null)
            {
                switch (_connectionSettings.Protocol)
                {
                    case Connection.Protocol.RTU:
                        protocol = Protocol.RTUProtocol(_connectionSettings.ComPort, (BaudRate.T_BAUD_RATE)_connectionSettings.BaudRateEnumValue);
                        break;
                    case Connection.Protocol.ETHERNET:
                        protocol = Protocol.EthernetProtocol();
                        break;
                    case Connection.Protocol.BluetoothLE:
                        protocol = Protocol.BluetoothLEProtocol();
                        break;
                    case Connection.Protocol.Custom:
                        var customProtocol = CustomProtocolManager.GetProtocolForAddress(CommsAddress);
                        if (customProtocol != null)
                        {
                            return customProtocol;
                        }
                        return Protocol.DefaultRTUProtocol();
                }
            }

            return protocol;
        }

        // Serial, Ethernet, Bluetooth etc
        public Protocol Protocol
        {
            get
            {
                // Each read builds a fresh Protocol object rather than returning a stored one.
                return CreateProtocolObject();
            }
        }
        public List<ParameterDataID> DataIDs { get; set; }
        // Scope method depends on firmware version, and how we're connecting.  
        // EBMBEDDED_SCOPE means that we set up firmware data monitor (and wait for data in events)
        // ECMP_READS means that we set up a protocol converter command (and poll for results) - this happens under BT
        public T_SCOPE_METHOD ScopeMethod { get; set; } = T_SCOPE_METHOD.EMBEDDED_SCOPE;

        public T_DEVICE_STATE DeviceState { get; set; }

        public ASynchronousCommsUser CommsUser { get; set; }

        public DateTime FirstValueRxTime { get; set; }

        /// <summary>
        /// Tells whether FirstValueRxTime holds a real receive time; until then it holds the
        /// construction time.
        /// </summary>
        public bool FirstValueRxTimeSet { get; set; } = false;

        public Scope01Handler Scope01Handler { get; set; }

        public void Stop()
        {
            // The handler takes precedence: CommsUser is stopped only when no Scope01Handler is
            // attached.
            if (Scope01Handler != null)
            {
                Scope01Handler.TidyUp();
            }
            else if (CommsUser != null)
            {
                CommsUser.Stop();
            }
        }

        /// <summary>
        /// Returns true only for the single step from EMBEDDED_SCOPE to ECMP_READS; once at
        /// ECMP_READS there is no further method and it returns false.
        /// </summary>
        public bool MoveToNextScopeMethod()
        {
            bool didMove = true;

            if (ScopeMethod == T_SCOPE_METHOD.EMBEDDED_SCOPE)
            {
                ScopeMethod = T_SCOPE_METHOD.ECMP_READS;
            }
            else
            {
                didMove = false;
            }

            return didMove;
        }

        public ECMPDevice(ConnectionSettings connectionSettings)
        {
            _connectionSettings = connectionSettings;
            // Assigning null through the setter leaves ScopeMethod alone, so each new device
            // starts with EMBEDDED_SCOPE in the PRE_SETUP state.
            Address = null;
            DataIDs = new List<ParameterDataID>();
            ScopeMethod = T_SCOPE_METHOD.EMBEDDED_SCOPE;
            DeviceState = T_DEVICE_STATE.PRE_SETUP;
            FirstValueRxTime = DateTime.Now;
            Scope01Handler = null;
            CommsUser = null;
        }
    }
}
