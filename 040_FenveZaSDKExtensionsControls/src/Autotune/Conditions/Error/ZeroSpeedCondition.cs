/*
 * Error condition that is triggered while the monitored ZeroSpeed parameter reads false.
 * Initialise looks the parameter up once. ManageEventHandlers watches its Value property through a
 * weak PropertyChanged subscription. Activate evaluates the current value at once, so Initialise
 * must come first.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
    using System.ComponentModel;
    using Connect.Extensions;
    using NLog;
    using FenveZa.Parameters;
    using Strings;

    public class ZeroSpeedCondition : ErrorCondition
    {
        // FIELDS

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IParameter _zeroSpeedParameter;

        // INITIALIZE

        public override void Initialise(IConnectViewHost3 connectViewHost)
        {
            this._zeroSpeedParameter = connectViewHost.MonitoredParameters.Parameter("ZeroSpeed");
        }

        public override void Activate()
        {
            // A synthetic Value change evaluates the current value without waiting for the next
            // update.
            this.OnZeroSpeedParameter_ParameterValueChanged(this._zeroSpeedParameter, new PropertyChangedEventArgs("Value"));
        }

        public override void ManageEventHandlers(bool isAdd)
        {
            if (isAdd)
            {
                // Removing first prevents a second handler when this is called twice with true.
                PropertyChangedEventManager.RemoveHandler(this._zeroSpeedParameter, this.OnZeroSpeedParameter_ParameterValueChanged, "Value");
                PropertyChangedEventManager.AddHandler(this._zeroSpeedParameter, this.OnZeroSpeedParameter_ParameterValueChanged, "Value");
            }
            else
            {
                PropertyChangedEventManager.RemoveHandler(this._zeroSpeedParameter, this.OnZeroSpeedParameter_ParameterValueChanged, "Value");
            }
        }

        private void OnZeroSpeedParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            var isZeroSpeed = this._zeroSpeedParameter.GetValue().AsBool;

            Logger.Debug("Zero speed changed to {0}", isZeroSpeed);

            // The logic is inverted: ZeroSpeed true clears Message and IsTriggered, while false
            // sets the localized message and triggers.
            this.Message = !isZeroSpeed ? SR.ZeroSpeedCondition_IsTriggered_Message : string.Empty;
            this.IsTriggered = !isZeroSpeed;
        }
    }
}
