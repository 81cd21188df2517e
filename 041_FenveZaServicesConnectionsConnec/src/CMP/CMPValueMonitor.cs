/*
 * Keeps a set of device parameters polled in a CMP loop and republishes each update through
 * ParameterValueReturn. Start connects the loop and subscribes to its updates. AddMonitor and
 * RemoveMonitor then register menu.parameter pairs under this instance's id. Stop pauses the loop
 * but keeps the comms object for a later Start, while Dispose releases it for good. Every change
 * to IsActive raises ActiveStateChanged.
 */
using System;
using FenveZa.Comms.CMPInterop;
using FenveZa.Connection;
using NLog;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Connections.ConnectionManager.CMP
{
    public sealed class CMPValueMonitor : IValueMonitor, IDisposable
    {
        #region Private fields

        private CMPComms _loopUser;
        private readonly ConnectionSettings _settings;
        /// <summary>
        /// Identifies this monitor's entries in the loop, so Add and Delete affect only parameters
        /// this instance registered.
        /// </summary>
        private readonly int _id;
        private bool _isActive;
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        #region Ctors

        public CMPValueMonitor(ConnectionSettings settings)
        {
            Log.Info("ValueMonitor created for node {0}", settings.Address);
            _settings = settings;
            _loopUser = new CMPComms();
            _id = GetHashCode();
        }

        #endregion

        #region Events

        public event EventHandler ActiveStateChanged;

        public event ParameterValueRequest ParameterValueReturn;

        internal event EventHandler MonitorDisposing;

        #endregion

        /// <summary>
        /// MonitorDisposing is raised before teardown, so listeners still see a live monitor.
        /// </summary>
        public void Dispose()
        {
            if (MonitorDisposing != null)
                MonitorDisposing(this, EventArgs.Empty);
            if (_loopUser != null)
            {
                _loopUser.LoopUpdate -= OnLoopUserParameterUpdated;
                _loopUser.Stop();
                _loopUser.Dispose();
                // With the comms object gone, Start returns early from then on, so a disposed
                // monitor cannot be restarted.
                _loopUser = null;
                if (IsActive)
                    IsActive = false;
            }
            Log.Trace("ValueMonitor disposed for node [{0}]", _settings.Address);
        }

        #region IValueMonitor Members

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            private set
            {
                // The event fires on every assignment, even when the value does not change.
                _isActive = value;
                if(ActiveStateChanged != null)
                    ActiveStateChanged(this, EventArgs.Empty);
            }
        }

        public void Start()
        {
            // Calling Start twice has no effect, so the update handler is never attached twice.
            if (IsActive || _loopUser == null) return;
            Log.Info("Starting value monitor for: {0}", _settings);
            // The handler is attached before Go starts the loop.
            _loopUser.LoopUpdate += OnLoopUserParameterUpdated;
            _loopUser.Go(CMPHelpers.ConvertConnectionSettings(_settings));
            IsActive = true;
        }

        public void Stop()
        {
            if(IsActive)
            {
                // The comms object is kept, so a later Start can reconnect it.
                _loopUser.LoopUpdate -= OnLoopUserParameterUpdated;
                _loopUser.Stop();
                IsActive = false;
                Log.Info("Stopped value monitor for: {0}", _settings);
            }
        }

        public void Clear()
        {
            if(IsActive)
            {
                Log.Info("Remove all parameters from loop");
                // Stopping and restarting the comms empties the loop; the update handler stays
                // attached, and parameters must be added again.
                _loopUser.Stop();
                _loopUser.Go(CMPHelpers.ConvertConnectionSettings(_settings));
            }
        }

        
        public void AddMonitor(int menuNumber, int parameterNumber, int requestedUpdateRate)
        {
            // While inactive, calls are ignored silently, not queued.
            if (IsActive)
            {
                Log.Trace("Add to loop [{0}] #{1}.{2}", _settings.Address, menuNumber, parameterNumber);
                _loopUser.AddParameterToLoop((string) _settings.Address, menuNumber, parameterNumber, _id, requestedUpdateRate);
            }
        }

        public void RemoveMonitor(int menuNumber, int parameterNumber)
        {
            if (IsActive)
            {
                Log.Trace("Remove from loop [{0}] #{1}.{2}", _settings.Address, menuNumber, parameterNumber);
                _loopUser.DeleteParameterFromLoop((string) _settings.Address, menuNumber, parameterNumber, _id);
            }
        }

        #endregion


        private void OnLoopUserParameterUpdated(object sender, ParameterUpdateEventArgs args)
        {
            int menu = args.Value.Menu;
            int parameter = args.Value.Parameter;
            // A timeout takes precedence: a timed-out update is ResponseTimeout even if Ok is set,
            // and otherwise Ok decides between Ok and CommunicationError.
            var value = new PValue(args.Value.Value, args.Value.Exponent,
                                   args.TimeOut ? ValueStatus.ResponseTimeout :
                                   args.Value.Ok ? ValueStatus.Ok : ValueStatus.CommunicationError);
            Log.Trace("Parameter loop update [{4}]: #{0:d2}.{1:d3}={2} Status={3}", menu, parameter, value, value.Status, _settings.Address);
            // A local copy is taken so the null check and the call use the same delegate, even if
            // a handler unsubscribes in between.
            var del = ParameterValueReturn;
            if(del != null)
                del(menu, parameter, value);
        }

    }
}
