/*
 * Base for project overview commands that act on selected drives. WPF queries CanExecute, which
 * checks the drive selection and stores the answer in IsCmdEnabled, and Execute opens a
 * multi-device dialog for the project view model. Subclasses supply display data, the online
 * requirement and PerformAction, whose delegate PerformActionAsync builds on the UI thread and
 * runs on a pool task.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Views;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
	public abstract class ProjectBaseCommand : IProjectCommand, ICommand
	{
		/// <summary>
		/// Nullable so the first assignment, even of false, differs from null and raises IsEnabled.
		/// </summary>
		private bool? _isCmdEnabled;

		public bool IsCmdEnabled
		{
			get
			{
				return _isCmdEnabled ?? false;
			}
			set
			{
				if (_isCmdEnabled == value)
				{
					return;
				}
				_isCmdEnabled = value;
				OnIsCmdEnabledChanged(new CommandEnabledEventArgs(IsCmdEnabled));
			}
		}

		public abstract string Name { get; }

		public abstract string ToolTip { get; }

		public abstract Uri ImageUri { get; }

		public abstract bool OnlineOnlyCommand { get; }

		/// <summary>
		/// Forwarded to CommandManager.RequerySuggested, so WPF's own requery triggers drive
		/// CanExecute calls instead of this class raising the event.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add
			{
				CommandManager.RequerySuggested += value;
			}
			remove
			{
				CommandManager.RequerySuggested -= value;
			}
		}

		public event EventHandler<CommandEnabledEventArgs> IsEnabled;

		public event EventHandler<CommandProgressEventArgs> ProgressChanged;

		public virtual int PostCommandDelay
		{
			get
			{
				return 100;
			}
		}

		public virtual bool PromptContinueOnExecute
		{
			get
			{
				return false;
			}
		}

		public virtual bool SupportsProgress
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsBackground
		{
			get
			{
				return false;
			}
		}

		public virtual bool RequiresPreOnlineCheck
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Online-only commands keep a drive only if it is online and its status segment shows
		/// active comms; reason always stays empty here.
		/// </summary>
		public virtual bool DetermineInclusion(DriveOverview driveOverview, out string reason)
		{
			reason = string.Empty;
			if (!OnlineOnlyCommand)
			{
				return true;
			}
			return driveOverview.ProjectDrive.IsOnline && driveOverview.DriveStatusSegment.HasActiveComms;
		}

		/// <summary>
		/// Each call also sets IsCmdEnabled, so a requery can raise IsEnabled. E.g. with one
		/// selected offline drive, online-only commands give false and others give true; a context
		/// that is not the view model gives false.
		/// </summary>
		public virtual bool CanExecute(object context)
		{
			ProjectOverviewViewModel projectOverviewViewModel = context as ProjectOverviewViewModel;
			if (projectOverviewViewModel != null)
			{
				if (OnlineOnlyCommand)
				{
					return IsCmdEnabled = projectOverviewViewModel.DriveOverviews.Any((DriveOverview d) => d.IsSelected && d.DriveConnection != null && d.DriveConnection.HasActiveComms && d.ProjectDrive.IsOnline);
				}
				return IsCmdEnabled = projectOverviewViewModel.DriveOverviews.Any((DriveOverview d) => d.IsSelected);
			}
			return IsCmdEnabled = false;
		}

		public virtual void Execute(object context)
		{
			ProjectOverviewViewModel projectOverviewViewModel = context as ProjectOverviewViewModel;
			if (projectOverviewViewModel != null)
			{
				new MultiDeviceCmdView(new MultiDeviceCmdViewModel(this, projectOverviewViewModel)).ShowDialog();
			}
		}

		public virtual Task<bool> PerformActionAsync(object projectObject)
		{
			// Invoke blocks until PerformAction builds the delegate on the UI thread; only that
			// returned Func<bool> then runs on the thread pool.
			return Task.Run<bool>(Application.Current.Dispatcher.Invoke<Func<bool>>(() => PerformAction(projectObject)));
		}

		public abstract Func<bool> PerformAction(object projectObject);

		private void OnIsCmdEnabledChanged(CommandEnabledEventArgs e)
		{
			// The local copy stops a handler removed after the null check from causing a null
			// call.
			EventHandler<CommandEnabledEventArgs> isEnabled = IsEnabled;
			if (isEnabled == null)
			{
				return;
			}
			isEnabled(this, e);
		}

		protected void OnProgressChanged(CommandProgressEventArgs e)
		{
			EventHandler<CommandProgressEventArgs> progressChanged = ProgressChanged;
			if (progressChanged == null)
			{
				return;
			}
			progressChanged(this, e);
		}
	}
}
