using System.Threading.Tasks;
using System.Timers;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.Status;
using System.Windows.Media;

namespace FenveZa.Connect.Views.ProjectOverview.Status
{
	/// <summary>
	/// Follows one drive action through a reset. It waits for the drive to drop offline and come
	/// back online, or for the timeout to end the wait.
	/// </summary>
	internal class ResetMonitor
	{
		/// <summary>
		/// True if the reset command has not responded yet
		/// </summary>
		private bool _resetInitiated;

		/// <summary>
		/// True if the reset cycle is complete (the device may not be back
		/// online yet if the timeout is not reached)
		/// </summary>
		private bool _resetDone;

		/// <summary>
		/// Timer used to timeout the reset sequence
		/// </summary>
		private Timer _timer;

		/// <summary>
		/// The device reset action being monitored
		/// </summary>
		private DriveOverviewAction _action;

		/// <summary>
		/// True if a check loop is in progress
		/// </summary>
		private bool _performingCheck;

		/// <summary>
		/// True if the check sequence timed out
		/// </summary>
		private bool _timeout;

		/// <summary>
		/// Flag used to control the monitoring and monitored action
		/// </summary>
		public bool Active { get; private set; }

		/// <summary>
		/// Setup the reset monitor
		/// </summary>
		/// <param name="action"></param>
		/// <param name="timeout"></param>
		/// <param name="activate"></param>
		internal ResetMonitor(DriveOverviewAction action, double timeout, bool activate = true)
		{
			_action = action;
			// The interval is in milliseconds; Elapsed is raised on a thread-pool thread.
			_timer = new Timer(timeout);

			if (activate)
			{
				Activate();
			}
		}

		/// <summary>
		/// Start the timeout timer and wait for the reset to complete.
		/// </summary>
		/// <returns></returns>
		internal async Task<bool> CheckReset()
		{
			//Disallow cyclic execution
			if (!Active || _performingCheck)
				return false;

			_performingCheck = true;
			_timeout = false;

			// Subscribed per check and removed afterwards, so repeated checks do not stack
			// handlers.
			_timer.Elapsed += OnTimer_Elapsed;
			_timer.Start();

			// Polls every millisecond until both phases are seen; the timer handler sets both
			// flags, so a timeout always ends the loop.
			while (!_resetInitiated || !_resetDone)
				await Task.Delay(1);

			_timer.Stop();
			_timer.Elapsed -= OnTimer_Elapsed;

			// After a check, Activate must be called again before the next one.
			Deactivate();

			_performingCheck = false;

			return !_timeout;
		}

		/// <summary>
		/// Subscribe to the action; in case it resets too fast to see the
		/// offline cycle, the reset flags are set here.
		/// </summary>
		internal void Activate()
		{
			if (this.Active)
				return;

			_resetInitiated = _resetDone = false;

			//If an old subscription already existed, ensure that it is removed first.
			_action.StatusChanged -= OnDeviceAction_StatusChanged;
			_action.StatusChanged += OnDeviceAction_StatusChanged;

			// A drive that is already offline counts as reset started, so an early drop is not
			// missed.
			if (!_action.DriveStatus.IsOnline)
				_resetInitiated = true;

			this.Active = true;
		}

		/// <summary>
		/// Unsubscribe from the device action status updates.
		/// </summary>
		internal void Deactivate()
		{
			_action.StatusChanged -= OnDeviceAction_StatusChanged;

			this.Active = false;
		}

		private void OnDeviceAction_StatusChanged(object sender, DriveStatusChangedEventArgs e)
		{
			//No status means the device has dropped offline
			if (!e.IsOnline)
			{
				_resetInitiated = true;
				return;
			}

			// An online update before any offline one is ignored; the reset is done only after
			// the drop.
			if (_resetInitiated)
				_resetDone = true;
		}

		private void OnTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Sets every flag so the wait ends and CheckReset returns false.
			_resetInitiated = _resetDone = _timeout = true;
		}
	}


	/// <summary>
	/// Shared gradients to be used to indicate status.
	/// </summary>
	public static class StatusGradients
    {
        /// <summary>
        /// The 90 degree angle gives a vertical gradient with the lighter colour at the top.
        /// </summary>
        public static Brush Normal = new LinearGradientBrush(Colors.LawnGreen, Colors.Green, 90);
        public static Brush Error = new LinearGradientBrush(Colors.PaleVioletRed, Colors.Red, 90);
        public static Brush None = new LinearGradientBrush(Colors.LightGray, Colors.DarkGray, 90);
    }
}
