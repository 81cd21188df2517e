/*
 * Shows the status of the option fitted in one slot, taking ConnectedOptionStatus values that
 * match ConnectedSlotNumber. A changed status calls Refresh, which rebuilds the caption, the
 * tooltip, the image and the visibility. While comms are active but no status has arrived, a
 * fallback image keeps the segment visible with a null caption. Without comms it hides.
 */
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class OptionStatusSegment : OverviewSegment, IConnectedSegment<DeviceStatus?>, ISlotSegment
	{
		#region Logging
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		#endregion

		private DeviceStatus? _connectedValue;
		private System.Uri _imageUri;

		public OptionStatusSegment(SlotOverview slotOverview)
		{
			Title = slotOverview.SlotTitle + " - " + SR.OptionProperty_Status;
		}

		public int? OfflineSlotNumber { get; set; }
		public int? ConnectedSlotNumber { get; set; }

		public System.Uri ImageUri
		{
			get { return _imageUri; }
			private set
			{
				if (_imageUri != value)
				{
					_imageUri = value;
					RaisePropertyChanged("ImageUri");
				}
			}
		}

		public DeviceStatus? ConnectedValue
		{
			get { return _connectedValue; }
			private set
			{
				if (_connectedValue != value)
				{
					_connectedValue = value;
					// Refresh runs only on a real change, judged by DeviceStatus value equality.
					Refresh();
				}
			}
		}

		protected override string Title { get; }

		protected override void RefreshCaption()
		{
			if (HasActiveComms)
			{
				// ReSharper disable once PossibleInvalidOperationException
				Caption = ConnectedValue?.Caption;
			}
			else
			{
				Caption = null;
			}
		}

		protected override void RefreshSundries()
		{
			ImageUri = GetImageUri();
			IsVisible = ImageUri != null;
		}

		protected override string CreateToolTipMessage()
		{
			return ConnectedValue?.ToolTip;
		}

		public void UpdateConnectedValue(IConnectedProperty connectedSlotProperty)
		{
			var optionState = connectedSlotProperty as ConnectedOptionStatus;
			if (optionState != null)
			{
				// Statuses from other slots are ignored, so every slot's segment can be given the
				// same stream of properties.
				if (optionState.SlotNumber == ConnectedSlotNumber)
					ConnectedValue = optionState.OptionStatus;
			}
		}

		private System.Uri GetImageUri()
		{
			string imageFilenameWithExtension = null;

			// For example, active comms with no status yet gives OptionStateNone.png and a visible
			// segment. Lost comms leaves the filename null, so the URI is null and IsVisible
			// becomes false.
			if (HasActiveComms)
			{
				if (ConnectedValue.HasValue)
					imageFilenameWithExtension = ConnectedValue.Value.ImageFilename;
				else
					imageFilenameWithExtension = "OptionStateNone.png";
			}

			return imageFilenameWithExtension == null
				       ? null
				       : PackUriHelper.CreateAssemblyRelativeUri($"/Images/{imageFilenameWithExtension}");
		}
	}
}
