/*
 * Error condition that is triggered while the monitored DriveStatus parameter's integer value
 * equals 9; it sets a localized message then and an empty one otherwise. Initialise looks the
 * parameter up once. ManageEventHandlers watches its Value property through a weak PropertyChanged
 * subscription. Activate evaluates the current value at once, so Initialise must come first.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
    using System.ComponentModel;
    using Connect.Extensions;
    using NLog;
    using FenveZa.Parameters;
    using Strings;

    public sealed class TripErrorCondition : ErrorCondition
    {
        // FIELDS

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private IParameter _driveStatusParameter;

        // INITIALIZE

        public override void Initialise(IConnectViewHost3 connectViewHost)
        {
            this._driveStatusParameter = connectViewHost.MonitoredParameters.Parameter("DriveStatus");
        }

        public override void Activate()
        {
            // A synthetic Value change evaluates the current value without waiting for the next
            // update.
            this.OnDriveStatusParameter_ParameterValueChanged(this._driveStatusParameter, new PropertyChangedEventArgs("Value"));
        }

        public override void ManageEventHandlers(bool isAdd)
        {
            if (isAdd)
            {
                // Removing first prevents a second handler when this is called twice with true.
                PropertyChangedEventManager.RemoveHandler(this._driveStatusParameter, this.OnDriveStatusParameter_ParameterValueChanged, "Value");
                PropertyChangedEventManager.AddHandler(this._driveStatusParameter, this.OnDriveStatusParameter_ParameterValueChanged, "Value");
            }
            else
            {
                PropertyChangedEventManager.RemoveHandler(this._driveStatusParameter, this.OnDriveStatusParameter_ParameterValueChanged, "Value");
            }
        }

        private void OnDriveStatusParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reads the stored parameter and ignores sender and args: a value of 9 triggers, while
            // 0 or any other value clears the message and the trigger.
            var isTripped = this._driveStatusParameter.GetValue().AsInt == 9;

            Logger.Debug("Is Tripped status changed to {0}", isTripped);

            this.Message = isTripped ? SR.TripErrorCondition_IsTriggered_Message : string.Empty;
            this.IsTriggered = isTripped;
        }
    }
}
