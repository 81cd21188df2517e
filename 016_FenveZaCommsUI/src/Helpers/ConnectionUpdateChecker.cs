/*
 * Checks whether a new IP address is already in use by pinging it asynchronously. Status is reset
 * to ConnectionOk on each call and becomes IpAddressConflict only if a reply comes from that
 * address. The completed event always fires once the ping finishes, so callers subscribe first and
 * read ConnectionCheckStatus in the handler. GetNetworkAddress separately masks an address with a
 * subnet mask.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace FenveZa.Comms.UI.Helpers
{
    public class ConnectionUpdateChecker
    {
        public event EventHandler ConnectionUpdateCheckCompleted;

        public ConnectionCheckStatus ConnectionCheckStatus { get; set; }

        /// <summary>
        /// Kept for the completion handler; a second call before the first ping completes replaces
        /// it.
        /// </summary>
        private IPAddress _newIpAddress;

        public void CheckNewConnectionStatus(IPAddress newIpAddress, IPAddress newSubnetMask, IPAddress oldIpAddress, IPAddress oldSubnetMask, NetworkInterface networkInteface)
        {
            ConnectionCheckStatus = ConnectionCheckStatus.ConnectionOk;
            _newIpAddress = newIpAddress;

            if (ConnectionCheckStatus == ConnectionCheckStatus.ConnectionOk)
            {
                Ping pingSender = new Ping();
                AutoResetEvent waiter = new AutoResetEvent(false);
                const int timeout = 12000; //DHCP timeout is 10 seconds
                byte[] pingBuffer = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
                // TTL 64 and don't-fragment set, with a 32-byte payload.
                PingOptions options = new PingOptions(64, true);

                pingSender.PingCompleted += PingSenderPingCompleted;
                pingSender.SendAsync(newIpAddress, timeout, pingBuffer, options, waiter);                
            }
        }

        private void PingSenderPingCompleted(object sender, PingCompletedEventArgs e)
        {
            PingReply replyStatus = e.Reply;
            // A missing reply or reply address gives null, which never matches, leaving the status
            // at ConnectionOk.
            String formattedReply = (replyStatus != null && replyStatus.Address != null) ? replyStatus.Address.ToString() : null;

            if (formattedReply == _newIpAddress.ToString())
            {
                ConnectionCheckStatus = ConnectionCheckStatus.IpAddressConflict;
            }

            if (ConnectionUpdateCheckCompleted != null)
            {
                ConnectionUpdateCheckCompleted(this, EventArgs.Empty);
            }
        }

        public static IPAddress GetNetworkAddress(IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & subnetMaskBytes[i]);
            }
            return new IPAddress(broadcastAddress);
        }



    }
}
