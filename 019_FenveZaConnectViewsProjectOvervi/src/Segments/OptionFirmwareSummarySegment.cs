/*
 * Summarises the firmware of the option in one slot, under a title built from the slot's title.
 * Connected classifier and firmware properties are passed on to the base FirmwareSummarySegment's
 * UpdateConnectedValue overloads. This happens only when their slot number equals
 * ConnectedSlotNumber.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class OptionFirmwareSummarySegment : FirmwareSummarySegment, ISlotSegment
	{
		internal OptionFirmwareSummarySegment(SlotOverview slotOverview)
		{
			Title = slotOverview.SlotTitle + " - " + SR.FirmwareSummary_Title;
		}

		public int? OfflineSlotNumber { get; set; }
		public int? ConnectedSlotNumber { get; set; }
		protected override string Title { get; }

		public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
		{
			var classifierProperty = connectedProperty as ConnectedSlotClassifier;
			if (classifierProperty != null)
			{
				// A property from another slot is dropped here. This lets one segment per slot
				// receive the same stream of slot properties and pick out only its own.
				if (classifierProperty.SlotNumber == ConnectedSlotNumber)
					UpdateConnectedValue(classifierProperty.Classifier);
			}
			else
			{
				var firmwareProperty = connectedProperty as ConnectedSlotFirmware;
				if (firmwareProperty != null)
				{
					if (firmwareProperty.SlotNumber == ConnectedSlotNumber)
						UpdateConnectedValue(firmwareProperty.FirmwareVersion);
				}
			}
		}
	}
}
