/*
 * Checks that the AutoTune parameter can be put back to its disabled value: Activate writes its
 * default, or 0 when it has none, and triggers if the read-back differs or the parameter is
 * missing.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
	public class AutotuneParameterSettingCondition : ErrorCondition
	{
		private IParameter _autotuneParameter;

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			_autotuneParameter = connectViewHost.MonitoredParameters.Parameter("AutoTune");
		}

		public override void Activate()
		{
			// Cleared first so each Activate starts fresh; Message is left as it was when nothing
			// triggers.
			IsTriggered = false;
			if (_autotuneParameter == null)
			{
				Message = SR.ParameterSettingCondition_NoParam_Message;
				IsTriggered = true;
				return;
			}

			PValue disableValue = _autotuneParameter.NoDefault ? (PValue)0m : _autotuneParameter.Default;

			_autotuneParameter.SetValue(disableValue);
			if (_autotuneParameter.GetValue() != disableValue)
			{
				Message = SR.AutotuneParameterSettingCondition_IsTriggered_Message;
				IsTriggered = true;
			}
		}

		/// <summary>
		/// Nothing is subscribed, so the check runs only when Activate is called.
		/// </summary>
		public override void ManageEventHandlers(bool isAdd)
		{
		}
	}
}
