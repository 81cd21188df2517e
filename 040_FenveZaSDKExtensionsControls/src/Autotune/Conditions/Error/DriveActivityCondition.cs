/*
 * Raises an error while the drive reports itself active: the DriveActive parameter's Value is read
 * on Activate and again on each Value change once ManageEventHandlers(true) has subscribed.
 */
using System.ComponentModel;

using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class DriveActivityCondition : ErrorCondition
	{
		private IParameter _driveActiveParameter;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_driveActiveParameter = connectViewHost.MonitoredParameters.Parameter("DriveActive");
		}

		public override void Activate()
		{
			// Evaluates the current value at once, since the subscription only reports later
			// changes.
			OnDriveActiveParameter_ParameterValueChanged(_driveActiveParameter, new PropertyChangedEventArgs("Value"));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				// Remove then add, so repeated calls leave one subscription instead of stacking
				// handlers.
				PropertyChangedEventManager.RemoveHandler(_driveActiveParameter, OnDriveActiveParameter_ParameterValueChanged, "Value");
				PropertyChangedEventManager.AddHandler(_driveActiveParameter, OnDriveActiveParameter_ParameterValueChanged, "Value");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_driveActiveParameter, OnDriveActiveParameter_ParameterValueChanged, "Value");
			}
		}

		void OnDriveActiveParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			bool isActive = _driveActiveParameter.GetValue().AsBool;

			Logger.Debug("Drive active changed to {0}", isActive);

			// Message is set before IsTriggered, so listeners reacting to IsTriggered already see
			// the matching text; an inactive drive clears both.
			Message = (isActive) ? SR.DriveActivityCondition_IsTriggered_Message : "";
			IsTriggered = isActive;
		}
	}
}
