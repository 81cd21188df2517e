/*
 * Shows the firmware version of the option in one slot, titled with the slot title and the
 * firmware-version text. Only ConnectedSlotFirmware properties whose slot number equals
 * ConnectedSlotNumber set ConnectedValue. The base class turns a changed value into a formatted
 * caption shown while comms are active.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.UICommon.WPFCustomControls.Converters;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class SlotFirmwareSegment : FirmwareSegment, ISlotSegment
	{
		internal SlotFirmwareSegment(SlotOverview slotOverview)
		{
			Title = slotOverview.SlotTitle + " - " + SR.DeviceProperty_FirmwareVersion;
		}

		public int? OfflineSlotNumber { get; set; }
		public int? ConnectedSlotNumber { get; set; }
		protected override string Title { get; }

		public override void UpdateConnectedValue(IConnectedProperty connectedSlotProperty)
		{
			var slotFirmware = connectedSlotProperty as ConnectedSlotFirmware;
			if (slotFirmware != null)
			{
				if (slotFirmware.SlotNumber == ConnectedSlotNumber)
					ConnectedValue = slotFirmware.FirmwareVersion;
			}
		}
	}
}
