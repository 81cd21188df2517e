/*
 * Holds a nullable firmware version number read from a live connection and shows it as the caption
 * while communications are active. Subclasses decide which connected property feeds
 * ConnectedValue. Each real change logs a trace, raises ConnectedValueChanged and calls Refresh,
 * which recomputes the caption and the visibility.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.UICommon.WPFCustomControls.Converters;
using NLog;
using System;
using System.Globalization;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
	public abstract class FirmwareSegment : OverviewSegment, IConnectedSegment<int?>
	{
		#region Logging
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		#endregion

		private int? _connectedValue;

		public abstract void UpdateConnectedValue(IConnectedProperty connectedProperty);
		internal event EventHandler ConnectedValueChanged;

		public int? ConnectedValue
		{
			get { return _connectedValue; }
			protected set
			{
				// Setting the same version again is ignored, so repeated identical updates raise
				// no event and cause no refresh.
				if (_connectedValue != value)
				{
					Logger.Trace($"Changing connected property from '{_connectedValue}' to '{value}' in {LogDescription}");
					_connectedValue = value;
					ConnectedValueChanged?.Invoke(this, new EventArgs());
					Refresh();
				}
			}
		}

		protected override void RefreshCaption()
		{
			if (HasActiveComms && ConnectedValue.HasValue)
			{
				// The converter gets an empty ZeroString and the invariant culture. Without comms
				// or without a value, the caption is null instead.
				var firmwareStringConverter = new VersionNumberToStringConverter
					{
						ZeroString = ""
					};
				Caption = firmwareStringConverter.Convert(ConnectedValue.Value, null, null, CultureInfo.InvariantCulture) as string;
			}
			else
				Caption = null;
		}

		protected override void RefreshSundries()
		{
			IsVisible = HasActiveComms;
		}
	}
}
