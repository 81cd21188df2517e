/*
 * Reports user programs found on the drive and exposes them, with run and stop commands, for a
 * grid. Initialise creates the status service, subscribes to its UserPrograms changes and
 * snapshots the list; ManageEventHandlers subscribes or unsubscribes each status in that snapshot,
 * and Handler recomputes the state and refreshes the grid. When the service's list changes,
 * subscriptions move from the old snapshot to the new one before re-evaluating.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Information
{
	public class UserProgramsDetectedCondition : InformationCondition, IStartStopUserPrograms
	{
		private IUserProgramStatusService _userProgramStatusService;

		public override void Initialise(IConnectViewHost3 connectViewHost)
		{
			// A new service is built on each Initialise; per-status subscriptions wait for
			// ManageEventHandlers(true).
			_userProgramStatusService = new UserProgramStatusService(connectViewHost);

			PropertyChangedEventManager.RemoveHandler(_userProgramStatusService, UserPrograms_OnPropertyChanged, "UserPrograms");
			PropertyChangedEventManager.AddHandler(_userProgramStatusService, UserPrograms_OnPropertyChanged, "UserPrograms");

			RefreshUserProgramStatus();
		}

		public override void Activate()
		{
			Handler(this, new PropertyChangedEventArgs(""));
		}

		public override void ManageEventHandlers(bool isAdd)
		{
			foreach (IUserProgramStatus userProgramStatus in _userProgramStatuses)
			{
				if (isAdd)
				{
					PropertyChangedEventManager.RemoveHandler(userProgramStatus, Handler, "Status");
					PropertyChangedEventManager.AddHandler(userProgramStatus, Handler, "Status");
				}
				else
				{
					PropertyChangedEventManager.RemoveHandler(userProgramStatus, Handler, "Status");
				}
			}
		}

		private void RefreshUserProgramStatus()
		{
			_userProgramStatuses = _userProgramStatusService.UserPrograms.ToList();
		}

		private List<IUserProgramStatus> _userProgramStatuses = new List<IUserProgramStatus>();

		/// <summary>
		/// Re-evaluated on every read: statuses without a program are dropped and the rest ordered
		/// by slot number, so slots 3 and 1 come back as 1, 3.
		/// </summary>
		public IOrderedEnumerable<IUserProgramStatus> UserPrograms => _userProgramStatuses.Where(s => s.HasUserProgram).OrderBy(s => s.SlotNumber);

		/// <summary>
		/// A new command object is created on every get.
		/// </summary>
		public ICommand RunCommand => new DelegateCommand<IUserProgramStatus>(StartUserProgram);

		public ICommand StopCommand => new DelegateCommand<IUserProgramStatus>(StopUserProgram);

		private void StartUserProgram(IUserProgramStatus userProgramStatus)
		{
			userProgramStatus.Start();
		}

		private void StopUserProgram(IUserProgramStatus userProgramStatus)
		{
			userProgramStatus.Stop();
		}

		private void UserPrograms_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Unsubscribing must come before the refresh, because afterwards the old statuses are
			// gone from the list and would keep their handlers.
			ManageEventHandlers(false);
			RefreshUserProgramStatus();
			ManageEventHandlers(true);

			Activate();
		}

		private void Handler(object sender, PropertyChangedEventArgs e)
		{
			bool isUserProgramRunning = false;
			foreach (IUserProgramStatus userProgramStatus in _userProgramStatuses)
			{
				// Triggers if any status has a user program; an empty snapshot leaves it off.
				isUserProgramRunning = isUserProgramRunning || userProgramStatus.HasUserProgram;
			}

			IsTriggered = isUserProgramRunning;
			Message = IsTriggered ? SR.StoppableRunningProgramsDetectedInfoCondition_IsTriggered_Text : "";
			// Every time something in the status has changed, we need to refresh the grid.
			RaisePropertyChanged("UserPrograms");
		}
	}
}
