/*
 * Shows an information message while the DriveStatus parameter's integer value is 9 and clears it
 * for any other value. Activate checks the current value and ManageEventHandlers(true) follows
 * later Value changes.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Information
{
	public sealed class TripInfoCondition: InformationCondition
	{
		private IParameter _driveStatusParameter;

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_driveStatusParameter = connectViewHost.MonitoredParameters.Parameter("DriveStatus");
		}

		public override void Activate()
		{
			// Direct call so the state reflects the drive before any change notification arrives.
			OnDriveStatusParameter_ParameterValueChanged(_driveStatusParameter, new PropertyChangedEventArgs("Value"));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				// RemoveHandler before AddHandler avoids stacking a second subscription on
				// repeated calls.
				PropertyChangedEventManager.RemoveHandler(_driveStatusParameter, OnDriveStatusParameter_ParameterValueChanged, "Value");
				PropertyChangedEventManager.AddHandler(_driveStatusParameter, OnDriveStatusParameter_ParameterValueChanged, "Value");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_driveStatusParameter, OnDriveStatusParameter_ParameterValueChanged, "Value");
			}
		}

		private void OnDriveStatusParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// Example: a status of 9 sets the message and triggers; 4 clears both.
			var driveTripped = _driveStatusParameter.GetValue().AsInt == 9;
			Message = driveTripped ? SR.TripInfoCondition_Tripped_Message : "";
			IsTriggered = driveTripped;
		}
	}
}
