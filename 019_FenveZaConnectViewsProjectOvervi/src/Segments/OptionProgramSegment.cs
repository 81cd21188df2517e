/*
 * Shows the user program status of the option in one slot, titled with the slot title plus the
 * program-status text. UpdateConnectedValue accepts only ConnectedOptionProgram values whose slot
 * number equals ConnectedSlotNumber. A changed status calls Refresh, which recomputes the caption,
 * the tooltip source and, through RefreshSundries, the image and the visibility. Without active
 * comms the caption and the image are null, so the segment hides.
 */
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using System;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class OptionProgramSegment : OverviewSegment, IConnectedSegment<DeviceStatus?>, ISlotSegment
	{
		private DeviceStatus? _connectedValue;
		private Uri _imageUri;

		public OptionProgramSegment(SlotOverview slotOverview)
		{
			Title = slotOverview.SlotTitle + " - " + SR.DeviceProperty_UserProgramStatus;
		}

		public int? OfflineSlotNumber { get; set; }
		public int? ConnectedSlotNumber { get; set; }

		public Uri ImageUri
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
				// The comparison uses DeviceStatus's value equality over caption, tooltip and
				// image filename, so a repeated identical status does not refresh again.
				if (_connectedValue != value)
				{
					_connectedValue = value;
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
			var program = connectedSlotProperty as ConnectedOptionProgram;
			if (program != null)
			{
				if (program.SlotNumber == ConnectedSlotNumber)
					ConnectedValue = program.ProgramStatus;
			}
		}

		private Uri GetImageUri()
		{
			string imageFilenameWithExtension = null;

			// No placeholder image is used here, so a slot with comms but no status yet gets no
			// image and stays hidden.
			if (HasActiveComms)
			{
				if (ConnectedValue.HasValue)
					imageFilenameWithExtension = ConnectedValue.Value.ImageFilename;
			}

			return imageFilenameWithExtension == null
				       ? null
				       : PackUriHelper.CreateAssemblyRelativeUri($"/Images/{imageFilenameWithExtension}");
		}
	}
}
