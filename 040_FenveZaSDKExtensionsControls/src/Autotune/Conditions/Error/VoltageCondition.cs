/*
 * Error condition that is triggered while the monitored UnderVoltageActive parameter reads true;
 * it sets a localized message then and an empty one otherwise. Initialise looks the parameter up
 * once. ManageEventHandlers watches its Value property through a weak PropertyChanged
 * subscription. Activate evaluates the current value at once, so Initialise must come first.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
    using System.ComponentModel;
    using Connect.Extensions;
    using NLog;
    using FenveZa.Parameters;
    using Strings;

    public class VoltageCondition : ErrorCondition
    {
        // FIELDS

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IParameter _underVoltageActiveParameter;

        // INITIALIZE

        public override void Initialise(IConnectViewHost3 connectViewHost)
        {
            this._underVoltageActiveParameter = connectViewHost.MonitoredParameters.Parameter("UnderVoltageActive");
        }

        public override void Activate()
        {
            // A synthetic Value change evaluates the current value without waiting for the next
            // update.
            this.OnUnderVoltageActiveParameter_ParameterValueChanged(this._underVoltageActiveParameter, new PropertyChangedEventArgs("Value"));
        }

        public override void ManageEventHandlers(bool isAdd)
        {
            if (isAdd)
            {
                // Removing first prevents a second handler when this is called twice with true.
                PropertyChangedEventManager.RemoveHandler(this._underVoltageActiveParameter, this.OnUnderVoltageActiveParameter_ParameterValueChanged, "Value");
                PropertyChangedEventManager.AddHandler(this._underVoltageActiveParameter, this.OnUnderVoltageActiveParameter_ParameterValueChanged, "Value");
            }
            else
            {
                PropertyChangedEventManager.RemoveHandler(this._underVoltageActiveParameter, this.OnUnderVoltageActiveParameter_ParameterValueChanged, "Value");
            }
        }

        private void OnUnderVoltageActiveParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reads the stored parameter as a bool and ignores sender and args: true triggers and
            // false clears.
            var isVUnderVoltage = this._underVoltageActiveParameter.GetValue().AsBool;

            Logger.Debug("Under voltage changed to {0}", isVUnderVoltage);

            // Message is updated first, so it already matches by the time IsTriggered changes.
            this.Message = isVUnderVoltage ? SR.VoltageCondition_IsTriggered_Message : string.Empty;
            this.IsTriggered = isVUnderVoltage;
        }
    }
}
