/*
 * Raises an error while the drive is not healthy, mirroring the DriveHealthy parameter: Activate
 * reads its current Value and, after ManageEventHandlers(true), every Value change re-runs the
 * same handler.
 */
using System.ComponentModel;

using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class DriveHealthyCondition : ErrorCondition
	{
		private IParameter _driveHealthyParameter;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_driveHealthyParameter = connectViewHost.MonitoredParameters.Parameter("DriveHealthy");
		}

		public override void Activate()
		{
			// Runs the handler directly so the state is set before any change arrives; the sender
			// argument is not used by the handler.
			OnDriveHealthyParameter_ParameterValueChanged(_driveHealthyParameter, new PropertyChangedEventArgs("Value"));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				// Removing first keeps one subscription when this is called repeatedly with true.
				PropertyChangedEventManager.RemoveHandler(_driveHealthyParameter, OnDriveHealthyParameter_ParameterValueChanged, "Value");
				PropertyChangedEventManager.AddHandler(_driveHealthyParameter, OnDriveHealthyParameter_ParameterValueChanged, "Value");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_driveHealthyParameter, OnDriveHealthyParameter_ParameterValueChanged, "Value");
			}
		}

		void OnDriveHealthyParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			bool isActive = _driveHealthyParameter.GetValue().AsBool;

			Logger.Debug("Drive healthy changed to {0}", isActive);

			// The flag is inverted: a false DriveHealthy sets the message and triggers, a true one
			// clears both.
			Message = (!isActive) ? SR.DriveHealthyCondition_IsTriggered_Message : "";
			IsTriggered = !isActive;
		}
	}
}
