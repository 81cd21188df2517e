/*
 * Adds every view the view manager creates to the workspace, wrapped in a host when one is
 * selected. Initialise must run first: it stores the workspace and subscribes to view creation and
 * workspace initialisation. Once the workspace reports it is initialised, the startup views are
 * created, and each one returns through the ViewCreated handler to be added.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectWorkspace.ViewModels;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Helpers
{
	[ExportWorkspaceHelper("Workspace.Project.Helper")]
	public class WorkspaceViewHandler : IWorkspaceHelper
	{
		[Import("Virgo.Activity.Project.ViewManager")]
		private IViewManager _viewManager;

		private IWorkspaceManager _workspace;

		[Import]
		private IViewHostSelector _hostSelector;

		/// <summary>
		/// The manager must be a ProjectWorkspaceViewModel, or the cast below throws.
		/// </summary>
		public void Initialise(IWorkspaceManager manager)
		{
			_workspace = manager;
			_viewManager.ViewCreated += OnViewManager_ViewCreated;
			((ProjectWorkspaceViewModel)(object)_workspace).WorkspaceInitialised += OnWorkspace_Initialised;
		}

		private void OpenWorkspaceStartupViews()
		{
			// Views with any other startup option are not opened here.
			foreach (IProjectWorkspaceViewInfo item in _viewManager.GetViewInfos<IProjectWorkspaceViewInfo>().Where((IProjectWorkspaceViewInfo vInfo) => vInfo.StartupOption == ViewStartup.VISIBLE || vInfo.StartupOption == ViewStartup.CURSOR))
			{
				_viewManager.CreateView(item, _workspace, null);
			}
		}

		private void OnViewManager_ViewCreated(object sender, ViewEventArgs e)
		{
			IViewHost viewHost = _hostSelector.SelectHost(e.View);
			// A selected host takes over the view's associated object and shows the comms-loss
			// overlay; with no host, the bare view is added.
			if (viewHost != null)
			{
				viewHost.AssociatedObject = e.View.AssociatedObject;
				viewHost.EnableCommsLossOverlay = true;
				_workspace.AddView(viewHost);
			}
			else
			{
				_workspace.AddView(e.View);
			}
		}

		private void OnWorkspace_Initialised(object sender, EventArgs e)
		{
			OpenWorkspaceStartupViews();
		}
	}
}
