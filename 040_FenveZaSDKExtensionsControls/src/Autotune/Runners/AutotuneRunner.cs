/*
 * Drives the device's "AutoTune" monitored parameter and raises events when a tune starts and when
 * it ends. Initialize must run first, since it fetches the parameter that every other member uses.
 * ActivateAutotune writes the configured type to the parameter and subscribes to its Value
 * changes. When the value returns to zero, the handler unsubscribes and raises AutotuneFinished.
 * StartAutotune and FinishAutotune only raise the events, and derived runners can override each
 * virtual step.
 */
using System;
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Runners
{
    public abstract class AutotuneRunner : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set by Initialize and stays null until then; ActivateAutotune, DeactivateAutotune and
        /// the change handler all read it.
        /// </summary>
        private IParameter _autotuneParameter;

        protected AutotuneRunner(IConnectViewHost3 connectViewHost, IConfiguration configuration)
        {
            this.ConnectViewHost = connectViewHost;
            this.Configuration = configuration;
        }

        protected IConnectViewHost3 ConnectViewHost { get; }

        protected IConfiguration Configuration { get; }

        public void Dispose()
        {
            PropertyChangedEventManager.RemoveHandler(_autotuneParameter, this.AutotuneParameterOnPropertyChanged, "Value");
        }

        public event EventHandler AutotuneStarting;

        public event EventHandler AutotuneFinished;

        internal virtual void Initialize()
        {
            _autotuneParameter = this.ConnectViewHost.MonitoredParameters.Parameter("AutoTune");
        }

        internal virtual void ActivateAutotune()
        {
            var autotuneType = this.Configuration.Type.Value;
            // A type of zero or below means no tune is requested, so nothing is written and no
            // handler is attached. With Type 2, the parameter is set to 2 and the handler then
            // waits for it to return to zero.
            if (autotuneType > 0)
            {
                Logger.Debug("Setting parameter 'AutoTune' to {0}", autotuneType);

                _autotuneParameter.SetValue((PValue)autotuneType);

                // Removing before adding keeps at most one subscription when ActivateAutotune runs
                // again, so AutotuneFinished is not raised twice for one tune.
                PropertyChangedEventManager.RemoveHandler(_autotuneParameter, this.AutotuneParameterOnPropertyChanged, "Value");
                PropertyChangedEventManager.AddHandler(_autotuneParameter, this.AutotuneParameterOnPropertyChanged, "Value");
            }
        }

        internal virtual void DeactivateAutotune()
        {
            PValue newValue = new PValue(0);
            // Writes zero only when the value differs, so calling this while already idle sends
            // nothing to the device.
            if (_autotuneParameter.GetValue() != newValue)
            {
                Logger.Debug("Setting parameter 'AutoTune' to {0}", newValue);
                this._autotuneParameter.SetValue(newValue);
            }
        }

        internal virtual void StartAutotune()
        {
            this.AutotuneStarting?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void FinishAutotune()
        {
            this.AutotuneFinished?.Invoke(this, EventArgs.Empty);
        }

        private void AutotuneParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any nonzero value counts as the tune still running; only zero ends it, whether it
            // completed or was abandoned.
            if (_autotuneParameter.GetValue() == (PValue)decimal.Zero)
            {
                // The auto-tune test has finished, it is important to then de-attach from events to prevent entering this
                // section again for no reason.
                Logger.Debug("Value of parameter 'AutoTune' has changed to zero, indicating that the autotune test has finished or it was abandoned.");
                PropertyChangedEventManager.RemoveHandler(_autotuneParameter, AutotuneParameterOnPropertyChanged, "Value");

                // Raised after unsubscribing, so a listener that changes the parameter cannot
                // re-enter this handler.
                this.FinishAutotune();
            }
        }
    }
}
