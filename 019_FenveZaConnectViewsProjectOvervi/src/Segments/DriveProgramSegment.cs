/*
 * Shows the status of the drive's user program, taken from a ConnectedDriveProgram, as a caption,
 * a tooltip and an image. UpdateConnectedValue stores the status, and a changed value triggers
 * Refresh. Refresh rebuilds the caption and, through RefreshSundries, the image URI and the
 * visibility. The segment is visible only while an image is resolved, which needs active comms and
 * a known status.
 */
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using System;

namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
	public class DriveProgramSegment : OverviewSegment, IConnectedSegment<DeviceStatus?>
	{
		private DeviceStatus? _connectedValue;
		private Uri _imageUri;

		internal DriveProgramSegment()
		{
		}

		public DeviceStatus? ConnectedValue
		{
			get { return _connectedValue; }
			private set
			{
				if (_connectedValue != value)
				{
					_connectedValue = value;
					Refresh();
				}
			}
		}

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

		protected override string Title
		{
			get { return SR.DeviceProperty_UserProgramStatus; }
		}

		public void UpdateConnectedValue(IConnectedProperty connectedProperty)
		{
			// Properties of any other type are ignored, so every connected property can be passed
			// to this segment without harm.
			var program = connectedProperty as ConnectedDriveProgram;
			if (program != null)
				ConnectedValue = program.ProgramStatus;
		}

		protected override void RefreshCaption()
		{
			Caption = HasActiveComms ? ConnectedValue?.Caption : null;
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

		private Uri GetImageUri()
		{
			string imageFilenameWithExtension = null;

			if (HasActiveComms && ConnectedValue.HasValue)
				imageFilenameWithExtension = ConnectedValue.Value.ImageFilename;

			// A null filename gives a null URI, which hides the segment. Otherwise the file is
			// addressed under /Images relative to the assembly.
			return imageFilenameWithExtension == null
				       ? null
				       : PackUriHelper.CreateAssemblyRelativeUri($"/Images/{imageFilenameWithExtension}");
		}
	}
}
