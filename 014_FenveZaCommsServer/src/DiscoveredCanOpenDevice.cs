/*
 * Represents a CANopen node found during discovery, carrying its profile id and name.
 */
using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    public class DiscoveredCANOpenDevice : DiscoveredNode, ICANopenNode
    {
        public int ProfileId { get; set; }

        public string DeviceName { get; set; }

        protected DiscoveredCANOpenDevice(Protocol TheProtocol, CommsAddress TheAddress, int profileId) : base(TheProtocol, TheAddress)
        {
            this.ProfileId = profileId;
        }

        public static DiscoveredCANOpenDevice CreateDevice(Protocol TheProtocol, CommsAddress TheAddress, int profileId)
        {
            // The constructor is protected, so instances are made here: profile 401 yields the
            // DiscoveredCANOpenDevice401 subclass, and any other id gives the base type with that
            // id.
            return profileId == 401
                ? new DiscoveredCANOpenDevice401(TheProtocol, TheAddress)
                : new DiscoveredCANOpenDevice(TheProtocol, TheAddress, profileId);
        }
    }
}
