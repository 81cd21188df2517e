/*
 * Tracks the HardwareEnable parameter and triggers with the hardware-disabled message whenever its
 * Value reads true; Activate evaluates it once and ManageEventHandlers(true) follows later Value
 * changes.
 */
using System.ComponentModel;

using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class HardwareDisabledCondition : ErrorCondition
	{
		private IParameter _hardwareEnableParameter;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_hardwareEnableParameter = connectViewHost.MonitoredParameters.Parameter("HardwareEnable");
		}

		public override void Activate()
		{
			// Passing "Value" as the property name matters, because the handler ignores any other
			// name.
			OnHardwareEnableParameter_ParameterValueChanged(_hardwareEnableParameter, new PropertyChangedEventArgs("Value"));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				PropertyChangedEventManager.RemoveHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
				PropertyChangedEventManager.AddHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
			}
		}

		void OnHardwareEnableParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// Notifications for other properties leave Message and IsTriggered unchanged.
			if (e.PropertyName != "Value")
			{
				return;
			}

			bool isActive = _hardwareEnableParameter.GetValue().AsBool;
			Logger.Debug("Hardware enable changed to {0}", isActive);
			// The error flag equals the value read: true sets the message and triggers, false
			// clears both.
			bool isError = isActive;

			Message = (isError) ? SR.HardwareDisabledCondition_Error_Message : "";
			IsTriggered = isError;
		}
	}
}
