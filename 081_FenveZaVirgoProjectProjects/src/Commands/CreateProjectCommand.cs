/*
 * Creates a new project, either straight from a template given as the command parameter or from
 * the template, folder and name chosen in a NewProjectDialog. A Guid or IProjectTemplate parameter
 * goes directly to the IProjectFactory, and any other case opens the dialog. The command is
 * offered only in the file menu's new container context or on an INoProjectLoadedTreeItem, and it
 * can always execute.
 */
using System;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.ActivityShell.Contracts.Commands.Utils;
using FenveZa.Core;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Templates;
using FenveZa.Virgo.ProjectActivity.Tree;
using FenveZa.Virgo.Project.Projects.Dialogs;
using FenveZa.Virgo.Project.Projects.Strings;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.Projects.Management;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    /// <summary>
    /// Manages a command for creating a project.
    /// </summary>
    [ExportCommand]
    public class CreateProjectCommand : ProjectCommand, IRibbonFileMenuAlternativeCommandTitle
    {

        #region Constructors

        public CreateProjectCommand()
            : base(SR.CreateProjectCommandText, "CreateProjectCommand", typeof(ProjectCommand),
                   SR.CreateProjectCommandDescription)
        {
            // Ctrl+N is bound only when the gesture string parses; a null result leaves the
            // command with no shortcut rather than failing construction.
            var gesture = KeyGestureParseService.ConvertFromString("Key.N ModifierKeys.Control");
            if (gesture != null)
                InputGestures.Add(gesture);
        }

        #endregion

        public override int SortIndex
        {
            // Orders this command before open (200) and close (300) among the project commands.
            get { return 100; }
        }
        public override string KeyTipAccessText
        {
            get { return "N"; }
        }

        #region Command logic

        /// <summary>
        /// This executes the command.
        /// </summary>
        protected override void OnExecute(CommandContext commandContext)
        {
            if (commandContext != null)
            {
                if (commandContext.Parameter is Guid)
                {
                    // A template Guid creates the project at once with empty path and name
                    // strings, skipping the dialog; return stops the fall-through into it.
                    IoC.GetInstance<IProjectFactory>().CreateProjectFromTemplate((Guid)commandContext.Parameter, "", "", true, null);
                    return;
                }

                if (commandContext.Parameter is IProjectTemplate)
                {
                    // Same shortcut as the Guid case, but with the template object itself.
                    IoC.GetInstance<IProjectFactory>().CreateProjectFromTemplate((IProjectTemplate)commandContext.Parameter, "", "", true, null);
                    return;
                }
            }
            // Reached when the context is null or the parameter is neither a Guid nor a template.
            Dialogs.NewProjectDialog newProject = new Dialogs.NewProjectDialog();

            // ShowDialog returns bool?, so a null or false result both count as cancel.
            if (true == newProject.ShowDialog())
            {
                var selectedTemplate = newProject.SelectedTemplate;
                // With no template selected, the dialog closes without creating anything and
                // without any message.
                if (selectedTemplate != null) IoC.GetInstance<IProjectFactory>().CreateProjectFromTemplate(selectedTemplate, newProject.ProjectPath, newProject.ProjectName, true, null);

            }
        }

        /// <summary>
        /// This property indicates whether the command should appear in a ribbon context.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // The context is matched by exact string, so any other context name hides the command
            // unless the parameter is a no-project tree item.
            return commandContext != null && (commandContext.Context == "FileMenuNewContainerCommand" || commandContext.Parameter is INoProjectLoadedTreeItem);
        }

        /// <summary>
        /// This property determines if a command can execute.
        /// </summary>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        #endregion

        #region IRibbonFileMenuAlternativeCommandTitle Implementation

        public string FileMenuText
        {
            // Title shown in the ribbon file menu in place of the command text.
            get { return SR.NewDriveProjectTitle; }
        }

        #endregion
    }
}
