/*
 * Raises an error while the Motor2Active parameter reads true, with the message cleared when it
 * reads false. Activate evaluates the current value once; ManageEventHandlers(true) subscribes to
 * Value changes and false drops the subscription.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class MotorMapTwoActiveCondition : ErrorCondition
	{
		private IParameter _motorMapTwoActiveParameter;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_motorMapTwoActiveParameter = connectViewHost.MonitoredParameters.Parameter("Motor2Active");
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			if (isAdd)
			{
				// Removing first keeps at most one handler registered when subscription is
				// requested repeatedly.
				PropertyChangedEventManager.RemoveHandler(_motorMapTwoActiveParameter, MotorMapTwoActiveParameterOnPropertyChanged, "Value");
				PropertyChangedEventManager.AddHandler(_motorMapTwoActiveParameter, MotorMapTwoActiveParameterOnPropertyChanged, "Value");
			}
			else
			{
				PropertyChangedEventManager.RemoveHandler(_motorMapTwoActiveParameter, MotorMapTwoActiveParameterOnPropertyChanged, "Value");
			}
		}

		public override void Activate()
		{
			// Reuses the change handler so the initial state and later updates follow the same
			// rule.
			MotorMapTwoActiveParameterOnPropertyChanged(_motorMapTwoActiveParameter, new PropertyChangedEventArgs("Value"));
		}

		private void MotorMapTwoActiveParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			bool isActive = _motorMapTwoActiveParameter.GetValue().AsBool;

			Logger.Debug("MotorMapTwoActive changed to {0}", isActive);

			// Message precedes IsTriggered so a listener on IsTriggered reads the text that goes
			// with it.
			Message = (isActive) ? SR.MotorMapTwoActiveCondition_Message : "";
			IsTriggered = isActive;
		}
	}
}
