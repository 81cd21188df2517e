/*
 * Compares the drive mode stored in the offline drive configuration with the mode read from a
 * connected drive. Offline and connected values arrive through separate update methods. The
 * caption uses the connected mode's caption while comms are active and a connected mode is known;
 * otherwise it falls back to the offline caption.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class ModeSegment : DualOverviewSegment<IMode>
	{
		protected override string Title
		{
			get { return SR.DriveProperty_Mode; }
		}

		public override void UpdateOfflineValue(IDrive offlineDrive)
		{
			OfflineValue = offlineDrive.Mode;
		}

		public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
		{
			var driveModeProperty = connectedProperty as ConnectedDriveMode;
			if (driveModeProperty != null)
				ConnectedValue = driveModeProperty.DriveMode;
		}

		protected override void RefreshCaption()
		{
			OfflineCaption = OfflineValue?.Caption;

			if (HasActiveComms && ConnectedValue != null)
				Caption = ConnectedValue.Caption;
			else
				Caption = OfflineCaption;
		}
	}
}
