using System.Windows.Media.Imaging;
using FenveZa.Comms.Helpers;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Common.Utils;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// Wrapper for a discovered option module in NetworkScan
    /// </summary>
    public class NetworkScanOptionModule : NetworkScanDevice, INetworkScanOptionModule
    {
        /// <summary>
        /// DiscoveredOption from this OptionModule
        /// </summary>
        public DiscoveredOption CommsDiscoveredOption => CommsDiscoveredNode as DiscoveredOption;

        /// <summary>
        /// Option module id of the discovered node
        /// </summary>
        public int OptionId => CommsDiscoveredOption.OptionID;

        /// <summary>
        /// Slot Id of this drive
        /// </summary>
        public int SlotId => CommsDiscoveredOption.SlotID;

        /// <summary>
        /// This option refers to the PC
        /// </summary>
        public override bool HasPcConnection
        {
            get
            {
                // An address that is missing or not IP based cannot be compared with the scanning
                // interface, so the option is treated as having no PC connection.
                if (CommsDiscoveredOption.Address == null || CommsDiscoveredOption.InterfaceAddress == null ||
                    !CommsDiscoveredOption.Address.IsIPBased)
                    return false;

                // Should be on the same interface as the scanning address
                return Equals(CommsDiscoveredOption.Address.IpAddress, CommsDiscoveredOption.InterfaceAddress.IpAddress);
            }
        }


        /// <summary>
        /// Looks up the display name from the slot and option IDs, so the discovered node must
        /// already be a DiscoveredOption when this runs.
        /// </summary>
        public NetworkScanOptionModule(DiscoveredNode node)
            : base(node)
        {
            DeviceTypeName = DeviceDataHelper.GetOptionTypeName(SlotId, OptionId);
            Icon = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/UsedSlot.ico"));
        }


        /// <summary>
        /// Same setup as the single-argument constructor, with a discovery status passed to the
        /// base.
        /// </summary>
        public NetworkScanOptionModule(DiscoveredNode node, DiscoveryStatus status)
            : base(node, status)
        {
            DeviceTypeName = DeviceDataHelper.GetOptionTypeName(SlotId, OptionId);
            Icon = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/UsedSlot.ico"));
        }


        /// <summary>
        /// An unreachable drive gets no type name or icon here; the base constructor decides what
        /// is shown.
        /// </summary>
        public NetworkScanOptionModule(DiscoveredUnconfiguredNode unreachableDrive)
            : base(unreachableDrive)
        {
        }
    }
}
