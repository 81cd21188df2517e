using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.Project.Drives.Visual.Hardware;
using FenveZa.Virgo.ProjectActivity.Dashboard;
using NLog;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Open drive dashboard for an online drive.
	/// </summary>
	[ExportCommand("Project")]
	public sealed class OpenDashboardCommand : Command
	{
		#region Fields

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Both managers are lazy imports, so they are resolved on first use, not when the command
		/// is composed.
		/// </summary>
		[Import("Virgo.Activity.Project.ViewManager")]
		private Lazy<IViewManager> _viewManager;

		[Import("Virgo.Activity.Project.WorkspaceManager")]
		private Lazy<IWorkspaceManager> _workspaceManager;

		/// <summary>
		/// ViewInfo for the project tabbed homepage dashboard view.
		/// </summary>
		private IViewInfo _projectHomepageViewInfo;

		/// <summary>
		/// Gets ViewInfo for the project tabbed homepage dashboard view.
		/// </summary>
		private IViewInfo ViewInfo => _projectHomepageViewInfo ??
		                              (_projectHomepageViewInfo =
			                              _viewManager.Value.GetViewInfo(
				                              "Virgo.Views.Common.ProjectDriveDashboard"));

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenDashboardCommand"/>
		/// class.
		/// </summary>
		public OpenDashboardCommand() : base(
			SR.OpenDashboardCommand_Title,
			"OpenDashboardCommand",
			typeof(Command),
			SR.OpenDashboardCommand_Tooltip)
		{
			this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenFolder.png");
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the sort index.
		/// </summary>
		/// <value>The sort index.</value>
		public override int SortIndex
		{
			get
			{
				return 5;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether this command is available.
		/// </summary>
		/// <param name="commandContext">The command context to check over.</param>
		/// <returns>
		/// <c>true</c> if this instance is available; otherwise, <c>false</c>.
		/// </returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			return commandContext.Parameter is IDevice || commandContext.Parameter is HardwareVisualStructure;
		}

		/// <summary>
		/// Determines whether this command can be executed
		/// </summary>
		/// <param name="commandContext">The command context to check execution against</param>
		/// <returns>
		///   <c>true</c> if this command can be executed; otherwise <c>false</c>.
		/// </returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			return true;
		}

		/// <summary>
		/// Executes this command.
		/// </summary>
		/// <param name="commandContext">The command context to execute</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			IDevice drive = commandContext.Parameter as IDevice;

			if (drive == null)
			{
				// A hardware visual structure stands in for its device, which lets a drive be
				// dropped onto the drive window.
				if (commandContext.Parameter is HardwareVisualStructure hardwareStructure)
				{
					// so you can drag and drop an IDrive onto the drive window
					drive = hardwareStructure.Device;
				}
			}

			// Don't launch the drive dashboard for a Nodal Device.
			if (drive is IDrive)
			{
				// open the (project) homepage drive dashboard view
				if (ViewInfo != null)
				{
					drive.LaunchView(ViewInfo);

					// and also select the correct drive tab
					SelectDriveTab(drive);
				}
			}
			else
			{
				// This log runs only for non-drives; a drive with a null view info exits without
				// any log.
				Logger.Debug("Project homepage ViewInfo is not defined, or drive is not an IDrive and CTItem");
			}
		}

		/// <summary>
		/// Selects the drive tab in the project dashboard that corresponds to the specified drive.
		/// </summary>
		private void SelectDriveTab(IDevice drive)
		{
			// get active view for the workspace
			var dashboardViewHost = _workspaceManager.Value.ActiveView;
			// The tab is selected only when the dashboard just launched is the active view;
			// another active view means the launch did not take focus.
			if (dashboardViewHost == null || !dashboardViewHost.ViewInfo.ViewId.Equals(this.ViewInfo.ViewId))
			{
				return;
			}

			// get project general dashboard
			IProjectDashboardHost dashboardHost = GetProjectDashboardHost(dashboardViewHost);
			if (dashboardHost == null)
			{
				return;
			}

			// select correct drive tab
			dashboardHost.SelectDashboardTab(drive);
		}

		/// <summary>
		/// Gets the hosted view, if it is a project general dashboard.
		/// </summary>
		private static IProjectDashboardHost GetProjectDashboardHost(IView dashboardViewHost)
		{
			// Thanks to the workspace responding to events, no need to check the workspace active view against the clicked on one, checking the hosted view will do.
			if (dashboardViewHost == null)
			{
				return null;
			}

			if (dashboardViewHost is not IViewHost viewHost)
			{
				return null;
			}

			return viewHost.HostedView as IProjectDashboardHost;
		}

		#endregion
	}
}
