/*
 * Opens the properties panel as a command: running it asks the imported workspace manager to
 * activate the tool window named by the imported panel host. It can always execute, and both
 * imports must be filled before OnExecute runs.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.Application.MEF;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Panels.PropertiesPanel.Strings;

namespace FenveZa.Virgo.Panels.PropertiesPanel.Commands
{
    internal class OpenPropertiesPanel : Command, ISelfComposingPart
    {
        /// <summary>
        /// Lazy defers creating the panel host until OnExecute first reads Value, so building the
        /// command does not build the panel.
        /// </summary>
        [Import]
        private System.Lazy<PropetiesPanelHost> _lazypanel;

        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private IWorkspaceManager _wrkSpace;

        internal OpenPropertiesPanel() :
            base(SR.OpenPropertiesPanelText, "OpenPropertiesPanel", typeof(Command))
        {
            this.ComposePart();
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            _wrkSpace.ActivateToolWindow(_lazypanel.Value.InternalName, true);
        }

    }
}
