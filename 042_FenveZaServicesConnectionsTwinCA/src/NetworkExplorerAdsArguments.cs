/*
 * Carries the AMS Net Id that Explore connects to, tagged with the ADS engine's protocol
 * identifier.
 */
using System;
using FenveZa.CommsServer;

namespace FenveZa.Services.Connections.TwinCATADSSupport
{
    internal class NetworkExplorerAdsArguments : INetworkExplorerCustomArguments
    {
        public Guid ProtocolIdentifier
        {
            get { return AdsProtocolEngine.StaticProtocolIdentifier; }
        }

        public String AmsNetId { get; set; }
    }
}
