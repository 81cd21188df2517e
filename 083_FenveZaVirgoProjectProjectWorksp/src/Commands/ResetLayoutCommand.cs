using System.ComponentModel.Composition;

using FenveZa.ActivityShell.Application;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.ActivityShell.UI.Layout;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using FenveZa.Virgo.ProjectActivity.Workspace.Commands;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// Resets the workspace layout to the Default layout.
    /// </summary>
    [Export(typeof(IApplicationStartupTask))]
    [ExportCommand("Project")]
    public class ResetLayoutCommand : TabsCommand, IApplicationStartupTask   // This command also checks to see if it should be execute on startup
    {
        /// <summary>
        /// User-settings key holding the last layout counter that was applied; stays the same
        /// across launches so the stored value can be compared.
        /// </summary>
        private const string DefaultLayoutKey = "app.project.workspace.layout.reset";
        /// <summary>
        /// Raising this value makes every user whose stored counter is lower get one more reset on
        /// the next launch, e.g. stored 1 with target 2 triggers one reset and then stores 2.
        /// </summary>
        private const int DefaultLayoutCounter = 2;

        /// <summary>
        /// The settings manager
        /// </summary>
        [Import("UserSettings", typeof(ISettings))]
        #pragma warning disable 649
        private ISettings _userSettings;
        #pragma warning restore 649

        /// <summary>
        /// Which tab group will this command appear in on the ribbon.
        /// </summary>
        /// <value>
        /// Workspace tab.
        /// </value>
        public override ProjectWindowTabGroup ProjectWindowTabGroup
        {
            get
            {
                // Appears in the Workspace group rather than Arrange, unlike the close and tile
                // commands.
                return ProjectWindowTabGroup.Workspace;
            }
        }

        /// <summary>
        /// Gets the order index of this command; The lower the number, the higher the header will show.
        /// </summary>
        /// <value>
        /// The project window tab index.
        /// </value>
        public override int ProjectWindowTabIndex
        {
            get
            {
                // Sorts after the tile commands (200, 300) within its order scheme.
                return 500;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResetLayoutCommand" /> class.
        /// </summary>
        public ResetLayoutCommand()
                 : base(
                    SR.ResetLayoutCommand_Text, 
                    "ResetLayoutCommand", 
                    typeof(ResetLayoutCommand), 
                    SR.ResetLayoutCommand_Tooltip)
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            // Does nothing when the workspace or its view is missing, or when the view does not
            // support resetting.
            var layout = ProjectWorkspace?.WorkspaceView as IResetableLayout;
            layout?.ResetLayout();
        }

        /// <summary>
        /// Executes the application startup task.
        /// </summary>
        public void ExecuteApplicationStartupTask() { /* NOP */ }

        /// <summary>
        /// Executes the application ready task
        /// </summary>
        public void ExecuteApplicationReadyTask()
        {
            // Runs at the ready stage rather than at startup, because the workspace view is needed
            // before its layout can be reset.
            if (ShouldRevertUserToDefaultLayout())
            {
                Logger.Info("Reverting to Default Dock Layout");
                // A null context is passed here because OnExecute does not read it.
                OnExecute(null);

                // Prime for next time the app launches. Will not revert again unless we update the counter.
                bool settingStored = _userSettings.Write(DefaultLayoutKey, DefaultLayoutCounter);
                // If the write fails the stored counter stays below the target, so the layout is
                // reset again on every launch.
                if (!settingStored)
                {
                    Logger.Warn("Failed so store DefaultLayoutCounter - Launching will likely keep defaulting dock layout");
                }
            }
        }

        /// <summary>
        /// Determines whether the application should revert to the default layout; based on a saved counter in the user settings.
        /// </summary>
        /// <returns>
        /// True if the Dock layout should revert to a default layout; false otherwise.
        /// </returns>
        private bool ShouldRevertUserToDefaultLayout()
        {
            // Check if there's 'value'.
            int revertLayout = _userSettings.ReadInt(DefaultLayoutKey, 0);
            
            // Check if the stored 'value' has reached our target counter.
            if (revertLayout < DefaultLayoutCounter)
            {
                // A missing setting reads as 0, so first launches always reset; any stored value
                // of at least the target skips the reset.
                return true;
            }
            
            return false;
        }
    }
}
