namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
    using System;
    using System.Windows.Threading;
    using FenveZa.Common.Utils.General;
    using FenveZa.Devices;
    using FenveZa.Transfers;

    /// <summary>
    /// Defines the <see cref="DeviceControlJob" />.
    /// </summary>
    internal abstract class DeviceControlJob : TransferFinalisationJob
    {
        /// <summary>
        /// Defines the Logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defines the _commandTimer.
        /// </summary>
        private DispatcherTimer _commandTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceControlJob"/> class.
        /// </summary>
        /// <param name="device">The device<see cref="IDevice"/>.</param>
        protected DeviceControlJob(IDevice device)
            : base(device, TransferDirection.Download)
        {
            Requires.NotNull(device, nameof(device));
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_commandTimer != null)
            {
                _commandTimer.Tick -= OnCommandTimer_Tick;
                _commandTimer.Stop();
            }
        }

        /// <summary>
        /// The ExecuteDeviceCommand.
        /// </summary>
        protected abstract void ExecuteDeviceCommand();

        /// <summary>
        /// The ContinueJob.
        /// </summary>
        protected override void ContinueJob()
        {
            // The three-second timer bounds the wait: if the command does not finish the job
            // first, the tick finishes it.
            _commandTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 3) };
            _commandTimer.Tick += OnCommandTimer_Tick;
            Logger.Trace("Starting command timer for interval {0}", _commandTimer.Interval);
            // The timer is started before the command runs, so a command that finishes at once
            // still finds the timer there to stop.
            _commandTimer.Start();

            ExecuteDeviceCommand();
        }

        /// <summary>
        /// The Finish.
        /// </summary>
        protected override void Finish()
        {
            Logger.Trace("Stopping command timer");
            // Finish assumes ContinueJob has created the timer; unhooking the tick first stops a
            // late tick from calling Finish a second time.
            _commandTimer.Tick -= OnCommandTimer_Tick;
            _commandTimer.Stop();

            base.Finish();
        }

        /// <summary>
        /// The OnCommandTimer_Tick.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void OnCommandTimer_Tick(object sender, EventArgs e)
        {
            Logger.Debug("Command timed out");
            Finish();
        }
    }
}
