// Stand-in for TwinCAT.Ads.AmsAddress and AmsNetId (Beckhoff TwinCAT.Ads, not served): an AMS Net Id
// (six numbers 0..255 with dots) and an ADS port; text form "netid:port".
namespace TwinCAT.Ads
{
    using System;

    public class AmsNetId
    {
        private readonly byte[] _bytes;

        public AmsNetId(string netId)
        {
            if (!TryParse(netId, out _bytes))
            {
                throw new FormatException("Not an AMS Net Id: " + netId);
            }
        }

        internal static bool TryParse(string text, out byte[] bytes)
        {
            bytes = new byte[6];
            string[] parts = (text ?? string.Empty).Split('.');
            if (parts.Length != 6)
            {
                return false;
            }
            for (int i = 0; i < 6; i++)
            {
                if (!byte.TryParse(parts[i], out bytes[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override string ToString() => string.Join(".", _bytes);
    }

    public class AmsAddress
    {
        public AmsAddress(string netId, int port)
        {
            NetId = new AmsNetId(netId);
            Port = port;
        }

        public AmsNetId NetId { get; }

        public int Port { get; }

        /// <summary>Reads "netid" or "netid:port".</summary>
        public static bool TryParse(string text, out AmsAddress address)
        {
            address = null;
            string[] parts = (text ?? string.Empty).Split(':');
            int port = 0;
            if (parts.Length > 2 || !AmsNetId.TryParse(parts[0], out _) || parts.Length == 2 && !int.TryParse(parts[1], out port))
            {
                return false;
            }
            address = new AmsAddress(parts[0], port);
            return true;
        }

        public override string ToString() => NetId + ":" + Port;
    }
}
