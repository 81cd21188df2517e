using System;
using FenveZa.Connection;
using NLog;
using FenveZa.CommsServer;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Connections.ConnectionManager.eCMP
{
    /// <summary>
    /// Represents a communications loop manager which handles which parameters are monitored and their current loop request rates.
    /// </summary>
    public sealed class ECMPValueMonitor : IValueMonitor, IDisposable
    {
#region Private fields

        /// <summary>
        /// This is created once in the constructor and set to null only by Dispose, after which
        /// Start does nothing.
        /// </summary>
        private DataLoopUser _loopUser;
        private readonly ConnectionSettings _settings;

        /// <summary>
        /// Active and running state of the monitor
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Class logging variable
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// An accelerated boolean for logging of increased logging levels
        /// </summary>
        private static readonly bool LogTracingEnabled = Log.IsTraceEnabled;

#endregion


#region Constructors ------------------------

        /// <summary>
        /// Initializes a new instance of the ECMPValueMonitor class
        /// </summary>
        public ECMPValueMonitor(ConnectionSettings settings)
        {
            // The settings are used without a null check, so a null settings throws here.
            Log.Info("ValueMonitor created for node {0}", settings.Address);

            // Store our connection settings and parameter handler reference
            _settings = settings;

            // Create our CommsServer Loop user object
            _loopUser = new DataLoopUser();
        }

#endregion

#region Public Properties -------------------

        /// <summary>
        /// Gets a value indicating whether the loop is currently active.
        /// </summary>
        public bool IsActive
        {
            // Every assignment raises ActiveStateChanged, even when the value does not change, but
            // Start and Stop only assign on a real transition.
            get => _isActive;
            private set
            {
                _isActive = value;

                ActiveStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

#endregion

#region Public Methods -----------------------
        /// <summary>
        /// Start up this loop, enabling any registered parameters to begin transferring
        /// </summary>
        public void Start()
        {
            // We don't want to do anything if we're already active
            if (!IsActive)
            {
                // After Dispose, _loopUser is null, so Start silently stays inactive instead of
                // throwing.
                if (_loopUser != null)
                {
                    // Start up our loop user
                    Log.Info("Starting value monitor for: {0}", _settings);

                    // Hook into the LoopUser events
                    _loopUser.ParameterValueUpdated += OnLoopUserParameterValueUpdated;

                    // The handler is attached before Go so that no update raised at startup is
                    // missed.
                    _loopUser.Go(ConnectionHelpers.CreateProtocolObject(_settings));

                    // Indicate that we're now running
                    IsActive = true;
                }
            }
        }

        /// <summary>
        /// Stop this loop from doing anything more (which will also stop all transfers)
        /// </summary>
        public void Stop()
        {
            // We only want to try and stop if we're active
            if (IsActive)
            {
                // Detatch our events
                _loopUser.ParameterValueUpdated -= OnLoopUserParameterValueUpdated;

                // Forceably shut down any remaining but running transfers
                _loopUser.Stop();

                // Mark ourselves as offline
                IsActive = false;

                // The loop user is stopped but not disposed, so Start can call Go on it again.
                Log.Info("Stopped value monitor for: {0}", _settings);
            }
        }

        /// <summary>
        /// Cancel all parameter transactions.
        /// </summary>
        public void Clear()
        {
            // Clear removes every parameter by restarting the loop. Callers must add their
            // monitors again afterwards.
            if (IsActive)
            {
                // Clear existing parameter monitors, theoretically it would be possible to go straight to .Go(), but using .Stop()
                // makes sure we flush properly?
                Log.Info("Remove all parameters from loop for: {0}", _settings);

                // Forcably shut down any remaining but running transfers
                _loopUser.Stop();

                // Restart the loop
                _loopUser.Go(ConnectionHelpers.CreateProtocolObject(_settings));
            }
        }

        /// <summary>
        /// Add an additional parameter that needs to be monitored
        /// </summary>
        /// <param name="menuNumber">The parameter menu</param>
        /// <param name="parameterNumber">The parameter number</param>
        /// <param name="requestedUpdateRate"></param>
        /// <remarks>This call is idempotent and can be repeated for any parameters of interest, even if they have already been added</remarks>
        public void AddMonitor(int menuNumber, int parameterNumber, int requestedUpdateRate)
        {
            // This API doesn't make sense with the current design. The optimized parameter list sends all requested and displayed parameters to the controller.
            // Ideally, Commsserver will pull out the distinct list of parameters to send to the controller and reduce the number of messages sent,
            // but Commsserver hasn't been fully optimized for that yet. Right now, We could do this at the ViewModel level (getting a distinct list of parameter
            // and send only those distinct parameters to commsserver) but currently Commsserver does not dispatch all unsolicited messages to the caller
            // even when the same parameter is requested more than once.

            if (IsActive)
            {
                // Adds and removes are ignored while the monitor is inactive, so parameters must
                // be added after Start.
                Log.Trace("Add to loop [{0}] #{1}.{2}", this._settings.Address, menuNumber, parameterNumber);

                var id = new ParameterID(menuNumber, parameterNumber);
                // Parameters are keyed by the settings address, never by the address of the
                // update.
                _loopUser.AddParameter(_settings.Address, id);
            }
        }

        /// <summary>
        /// Remove any parameter that should no longer be continuously monitored
        /// </summary>
        /// <param name="menuNumber">The parameter menu</param>
        /// <param name="parameterNumber">The parameter number</param>
        /// <remarks>This call is idempotent and can be repeated for parameters that have already been removed or were never added</remarks>
        public void RemoveMonitor(int menuNumber, int parameterNumber)
        {
            // Inactive monitors ignore removal, which keeps the idempotent contract.
            if (IsActive)
            {
                Log.Trace("Remove from loop [{0}] #{1}.{2}", this._settings.Address, menuNumber, parameterNumber);

                _loopUser.RemoveParameter(_settings.Address, new ParameterID(menuNumber, parameterNumber));
            }
        }
#endregion

#region Events

        /// <summary>
        /// Indicates whether the communications loop has been fully activated or deactivated
        /// </summary>
        public event EventHandler ActiveStateChanged;

        /// <summary>
        /// Provides the parameter value back to the calling connection from the comms data loop
        /// </summary>
        public event ParameterValueRequest ParameterValueReturn;

        /// <summary>
        /// Provides a notification that the monitor will be disposed. Used internally by ConnectionTask
        /// which must also dispose of the monitor when the TaskManager also disposes of it. This allow the 
        /// ConnectionTask to evolve to handle all aspects of connection initialization without worrying
        /// about removing eCMP specific code. This should be refactored again in the future when ICmpValueMonitor
        /// can be properly abstracted from eCMP
        /// </summary>
        internal event EventHandler MonitorDisposing;
#endregion

        #region IDisposable Support

        /// <inheritdoc/>
        public void Dispose()
        {
            // Subscribers are notified before anything is torn down, so they can still see the
            // live loop.
            MonitorDisposing?.Invoke(this, EventArgs.Empty);

            // Deregister before stopping to avoid unnecessary work
            if (_loopUser != null)
            {
                // Detatch our events
                _loopUser.ParameterValueUpdated -= OnLoopUserParameterValueUpdated;

                // Forceably shut down any remaining transfers
                _loopUser.Stop();

                // Setting the field to null makes a repeated Dispose skip the teardown; only the
                // event and the log run again.
                _loopUser.Dispose();
                _loopUser = null;

                // Mark ourselves as offline
                if (IsActive)
                    IsActive = false;
            }

            // The address is logged from _settings, which Dispose leaves in place.
            Log.Trace("ValueMonitor disposed for node [{0}]", _settings.Address);
        }

#endregion

#region Private methods

        /// <summary>
        /// Event handler for the comms data loop packet of information.
        /// </summary>
        /// <param name="sender">The source object, which is the local DataLoopUser object.</param>
        /// <param name="parameterUpdatedEventArgs">The <see cref="FenveZa.CommsServer.ParameterUpdatedEventArgs"/> instance containing the event data.</param>
        private void OnLoopUserParameterValueUpdated(object sender, ParameterUpdatedEventArgs parameterUpdatedEventArgs)
        {
            // Make sure this is from us before continuing
            if (!(sender is DataLoopUser)) return;

            // Menu and parameter numbers come from the update itself, so one handler serves every
            // monitored parameter.
            var param = parameterUpdatedEventArgs.Parameter;
            var menuNumber = param.ParameterID.Menu;
            var paramNumber = param.ParameterID.Parameter;
            var decimalPlaces = param.DecimalPlaces;
            // The status is folded into the value, so failed reads are still reported to
            // subscribers, not dropped.
            var value = ConnectionHelpers.CreatePValue(param.Value, decimalPlaces, parameterUpdatedEventArgs.Status);
            // The cached flag skips the runtime level check in the common case. The live check
            // still follows any later change to the logging level.
            if (LogTracingEnabled && Log.IsTraceEnabled)
            {
                Log.Trace("Parameter loop update [{5}]: #{0:d2}.{1:d3}={2} OK={3} Addr={4}", menuNumber, paramNumber, value, parameterUpdatedEventArgs.Ok, parameterUpdatedEventArgs.Address, parameterUpdatedEventArgs.Status);
            }

            // The update is raised on whatever thread the loop user signals from. Subscribers must
            // marshal it themselves if they need to.
            ParameterValueReturn?.Invoke(menuNumber, paramNumber, value);
        }

        #endregion
    }
}
