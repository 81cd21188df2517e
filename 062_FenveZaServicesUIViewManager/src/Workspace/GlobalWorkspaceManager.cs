namespace FenveZa.Services.UI.ViewManager.Workspace
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.ActivityShell.Application.Activities;
    using FenveZa.Services.UI.Workspace;

    /// <summary>
    /// Provides the factory for creating an <see cref="IWorkspaceManager" />, as well as setting the global
    /// <see cref="IGlobalWorkspaceManager" /> for the process this is being built in.
    /// </summary>
    [Export(typeof(IGlobalWorkspaceManager))]
    public class GlobalWorkspaceManager : IGlobalWorkspaceManager, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Gets or sets the workspace provider.
        /// </summary>
        /// <value>
        /// The available workspace providers
        /// </value>
        [ImportMany]
        private IEnumerable<Lazy<IWorkspaceProvider>> _workspaceProvider;

        /// <summary>
        /// Gets or sets the act switcher.
        /// </summary>
        /// <value>
        /// The Activity Switcher, imported only for its Current Activity.
        /// </value>
        [Import]
        private IActivitySwitcher _actSwitcher;

        /// <summary>
        /// Gets the active workspace.
        /// </summary>
        public IWorkspaceManager ActiveWorkspace
        {
            get
            {
                // This is null while the current activity id matches no provider.
                if (this._activeProvider == null)
                {
                    return null;
                }

                return this._activeProvider.Workspace;
            }
        }

        /// <summary>
        /// The active provider
        /// </summary>
        private IWorkspaceProvider _activeProvider;

        /// <summary>
        /// Occurs when [active workspace changing].
        /// </summary>
        public event EventHandler ActiveWorkspaceChanging;

        /// <summary>
        /// Occurs when [active workspace changed].
        /// </summary>
        public event EventHandler ActiveWorkspaceChanged;

        /// <summary>
        /// Called when [imports satisfied].
        /// </summary>
        public void OnImportsSatisfied()
        {
            // MEF will have injected a list of all Available Workspace providers
            this._actSwitcher.ActivitySwitching += this.OnActivitySwitching;
            // The handlers are attached before syncing, so a switch that follows composition is
            // not missed.
            this._actSwitcher.ActivitySwitched += this.OnActivitySwitched;

            // Calling the handler directly picks the provider for the already-current activity. It
            // also raises ActiveWorkspaceChanged during composition.
            this.OnActivitySwitched(this, new ActivitySwitchedEventArgs(this._actSwitcher.CurrentActivityId));
        }

        /// <summary>
        /// Called when [activity switched].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActivitySwitchedEventArgs"/> instance containing the event data.</param>
        private void OnActivitySwitched(object sender, ActivitySwitchedEventArgs e)
        {
            // First remove all event handlers for the Provider, now that active workspace has changed
            this.CleanupPreviousProvider();

            // Based on the SwitchedTo activity Id, determine which workspace manager is now active
            foreach (var sp in this._workspaceProvider)
            {
                // The comparison is exact. If several providers match, each gets handlers and the
                // last one becomes active.
                if (sp.Value.ActivityName == e.NewActivityId)
                {
                    this._activeProvider = sp.Value;

                    // Hook up to Events of interest
                    this._activeProvider.WorkspaceChanged += this.OnProviderWorkspaceChanged;
                    // These handlers are removed by CleanupPreviousProvider on the next switch.
                    this._activeProvider.WorkspaceChanging += this.OnProviderWorkspaceChanging;
                }
            }

            // Changed is raised whether or not a provider matched. It pairs with the Changing
            // raised on ActivitySwitching.
            this.RaiseWorkspaceChangeEvent(this.ActiveWorkspaceChanged);
        }

        /// <summary>
        /// Called when [activity switching].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActivitySwitchingEventArgs"/> instance containing the event data.</param>
        private void OnActivitySwitching(object sender, ActivitySwitchingEventArgs e)
        {
            // This is just a Workspace Change that is about to happen. Specifically, the Activity is changing, then when Switched, Workspace will be recreated
            this.RaiseWorkspaceChangeEvent(this.ActiveWorkspaceChanging);
        }

        #region Provider Event Handlers

        /// <summary>
        /// Called when [provider workspace changing].
        /// Mirrors the workspace change event of the active provider
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnProviderWorkspaceChanging(object sender, EventArgs e)
        {
            // Bubble up the event
            this.RaiseWorkspaceChangeEvent(this.ActiveWorkspaceChanging);
        }

        /// <summary>
        /// Called when [provider workspace changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnProviderWorkspaceChanged(object sender, EventArgs e)
        {
            // Bubble up the event
            this.RaiseWorkspaceChangeEvent(this.ActiveWorkspaceChanged);
        }

        /// <summary>
        /// Cleanups the previous provider.
        /// </summary>
        private void CleanupPreviousProvider()
        {
            // The old provider is unhooked before a new one is chosen, so its events no longer
            // bubble up as the active workspace's.
            if (this._activeProvider != null)
            {
                // Unhook from old Events - will get subbed to again when changed Service loads
                this._activeProvider.WorkspaceChanging -= this.OnProviderWorkspaceChanging;
                this._activeProvider.WorkspaceChanged -= this.OnProviderWorkspaceChanged;
                this._activeProvider = null;
            }
        }

        #endregion

        #region Event Helpers

        /// <summary>
        /// Raises the workspace change event.
        /// </summary>
        /// <param name="handler">The handler for the event being raised.</param>
        /// <param name="args">a set of arguments to accompany the event</param>
        private void RaiseWorkspaceChangeEvent(EventHandler handler, EventArgs args)
        {
            // The sender is always this manager, never the provider.
            handler?.Invoke(this, args);
        }

        private void RaiseWorkspaceChangeEvent(EventHandler handler)
        {
            this.RaiseWorkspaceChangeEvent(handler, EventArgs.Empty);
        }

        #endregion
    }
}
