/*
 * Describes one option module found on a drive, identified by slot id and option id, with the
 * connection settings used to reach it.
 */
using System;
using FenveZa.Connection;
using FenveZa.Services.Devices.Strings;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    public class DiscoveredOption : DiscoveredNode
    {
	    public int SlotId { get; private set; }
        public int OptionId { get; private set; }
		
        public DiscoveredOption(ConnectionSettings settings, int slotId, int optionId)
            : base(settings)
        {
        		SlotId = slotId;
        		OptionId = optionId;
        }


        public override string ToString()
        {
            // Arguments are passed in slot, option, settings order, which differs from the drive's
            // format.
            return String.Format(SR.DiscoveredOptionSettings, this.SlotId, this.OptionId, this.Settings);
        }
    }
}
