/*
 * Picks the protocol for a communications address. It tries the IP, RTU and Bluetooth address
 * kinds first, then asks each registered custom protocol engine in turn. Engines go into a
 * registry shared by the whole process through AddCustomProtocol. They are later found by
 * identifier, or by address: the address is first turned into a protocol, and that protocol's
 * custom identifier is then looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    public class CustomProtocolManager
    {
        public CustomProtocolManager()
        {
        }

        /// <summary>
        /// Static and shared by all callers, since instances hold no state. Engines are tried in
        /// registration order, so if several accept the same address the earliest one wins.
        /// </summary>
        private static List<ICustomProtocolEngine> _engines = new List<ICustomProtocolEngine>();

        public static Boolean AddCustomProtocol(ICustomProtocolEngine engine)
        {
            if (engine == null)
            {
                return false;
            }

            // An engine whose identifier is already registered is turned away with false, so the
            // first engine registered under an identifier stays in place.
            if (!_engines.Any(c => c.ProtocolIdentifier == engine.ProtocolIdentifier))
            {
                _engines.Add(engine);
                return true;
            }

            return false;
        }

        public static Protocol GetProtocolForAddress(CommsAddress address)
        {
            if (address.IsIPAddress)
            {
                return Protocol.EthernetProtocol();
            }

            if (address.IsRTUAddress)
            {
                return Protocol.DefaultRTUProtocol();
            }

            if (address.IsBluetoothAddress)
            {
                return Protocol.BluetoothLEProtocol();
            }

            foreach (ICustomProtocolEngine engine in _engines)
            {
                if (engine.IsValidAddress(address))
                {
                    return Protocol.CustomProtocol(engine.ProtocolIdentifier);
                }
            }

            // Null means no built-in kind and no registered engine accepted the address.
            return null;
        }

        public static ICustomProtocolEngine GetProtocolEngine(Guid CustomProtocolIdentifier)
        {
            var Engines = _engines;

            if (Engines == null)
            {
                return null;
            }

            return Engines.FirstOrDefault(c => c.ProtocolIdentifier.Equals(CustomProtocolIdentifier));
        }
        public static ICustomProtocolEngine GetProtocolEngine(CommsAddress address)
        {
            Protocol protocol = GetProtocolForAddress(address);

            if (protocol == null)
            {
                return null;
            }

            return GetProtocolEngine(protocol.CustomProtocolIdentifier);
        }
    }
}
