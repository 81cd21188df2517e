/*
 * Compares the model stored in the offline drive configuration with the model reported by a
 * connected drive, using each model's Name as its caption. OfflineCaption is rebuilt first on
 * every refresh. The displayed Caption falls back to it whenever comms are inactive or no
 * connected model has arrived yet.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class ModelSegment : DualOverviewSegment<IModel>
	{
		protected override string Title
		{
			get { return SR.DriveProperty_Model; }
		}

		public override void UpdateOfflineValue(IDrive offlineDrive)
		{
			OfflineValue = offlineDrive.Model;
		}

		public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
		{
			var modelProperty = connectedProperty as ConnectedModel;
			if (modelProperty != null)
				ConnectedValue = modelProperty.Model;
		}

		protected override void RefreshCaption()
		{
			OfflineCaption = OfflineValue?.Name;

			if (HasActiveComms && ConnectedValue != null)
				Caption = ConnectedValue.Name;
			else
				Caption = OfflineCaption;
		}
	}
}
