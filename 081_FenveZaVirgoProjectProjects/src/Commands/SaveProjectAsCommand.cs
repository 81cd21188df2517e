/*
 * Implements Save As for the current project. The command is offered only when its parameter is a
 * project, and it is disabled while any device of the current project is online. On execution it
 * keeps showing a save dialog until the user cancels or a usable target is found. The chosen file
 * name becomes a new project folder, and the project is saved into that folder. Choosing the
 * project's own file saves it in place. Targets inside the working directory, or in a folder that
 * already holds a project, are refused with a prompt to choose again.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.Contracts.Commands.Utils;
using FenveZa.Virgo.Project.Projects.FileHandling;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.Project.Projects.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    [ExportCommandAttribute(new[] { "Project" })]
    public class SaveProjectAsCommand : ProjectCommand
    {
        #region Constructor
        public SaveProjectAsCommand() : base(SR.SaveProjectAsCommandText, "SaveProjectAsCommand",
            typeof(ProjectCommand), SR.SaveProjectAsCommandDescription)
        {

            // Binds Ctrl+A as the shortcut; the gesture is added only if parsing returns one.
            var gesture = KeyGestureParseService.ConvertFromString("Key.A ModifierKeys.Control");

            if (gesture != null)
            {
                InputGestures.Add(gesture);
            }
        }
        #endregion

        #region Import services and managers
        [Import]
        private IProjectManager _projectManager;
        [Import]
        private IInitialDirectoryManager _initialDirectoryManager;
        #endregion

        #region PropertyAssociatedWithDeviceOnlineState
        // True as soon as one device of the current project reports Online; false when there is no
        // project or no device is online.
        private bool IsProjectDriveOnline
        {
            get
            {
                if (_projectManager.CurrentProject == null)
                {
                    return false;
                }

                foreach (FenveZa.Devices.IDevice device in _projectManager.CurrentProject.Devices)
                {
                    if (device.OnlineState.Equals(Common.Devices.OnlineState.Online))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region implemented ICommand functions
        public override int SortIndex { get { return 500; } }
        public override string KeyTipAccessText { get { return "A"; } }
        #endregion

        #region Base class overrides
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext != null && commandContext.Parameter is IProject;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            if (_projectManager.CurrentProject == null)
            {
                return false;
            }

            var isProjectDriveOnline = IsProjectDriveOnline;

            // The tooltip is refreshed on every CanExecute query, so it explains why the command
            // is disabled while a device is online.
            ToolTip = isProjectDriveOnline ? SR.SaveProjectAsCommandDescription_Online : SR.SaveProjectAsCommandDescription;

            return !isProjectDriveOnline;
        }
        protected override void OnExecute(CommandContext commandContext)
        {
            if (_projectManager.IsProjectLoaded)
            {
                // Each pass prompts once. Both continue and reaching the end of the loop body
                // prompt again, while break or return ends the command.
                while (true)
                {
                    var path = PromptForProjectFilePath();

                    if (string.IsNullOrEmpty(path))
                    {
                        break;
                    }

                    // For example, C:\Work\Pump.ext gives dirPath C:\Work, fileToSave Pump.ext and
                    // saveAsProjectDir C:\Work\Pump, so SaveAs writes to C:\Work\Pump\Pump.ext.
                    var dirPath = Path.GetDirectoryName(path);
                    var fileToSave = Path.GetFileName(path);
                    var saveAsProjectDir = Path.Combine(dirPath, Path.GetFileNameWithoutExtension(path));
                    var project = _projectManager.CurrentProject;

                    // Picking the project's current file, compared without regard to case, is a
                    // plain save rather than a copy.
                    if (string.Equals(project.ProjectFileName, path, StringComparison.CurrentCultureIgnoreCase))
                    {
                        project.Save();
                        return;
                    }

                    // The appended backslash makes only true subfolders match. With working
                    // directory C:\Work\Pump, a target folder C:\Work\Pump\Old\X is refused, but
                    // C:\Work\Pump2 is not. OK in the warning prompts again; Cancel ends the
                    // command.
                    if (saveAsProjectDir.StartsWith(project.WorkingDirectory + "\\", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (MessageDialog.Show(SR.SaveProjectAsNestingNotAllowed, SR.SaveProjectAsTitle, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.OK) == MessageBoxResult.OK)
                        {
                            continue;
                        }

                        break;
                    }

                    // Both the chosen folder and the new project folder must be free of an
                    // existing project before SaveAs runs.
                    if (!_projectManager.IsProjectDirectory(dirPath) &&
                        !_projectManager.IsProjectDirectory(saveAsProjectDir))
                    {
                        project.SaveAs(Path.Combine(saveAsProjectDir, fileToSave));
                        break;
                    }

                    // On OK the loop reaches its end and prompts again; any other answer ends the
                    // command.
                    if (MessageDialog.Show(SR.SaveAsDirectoryAlreadyHasProject, SR.SaveProjectAsTitle, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.OK) != MessageBoxResult.OK)
                    {
                        break;
                    }
                }
            }
        }

        private string PromptForProjectFilePath()
        {
            var saveFileDialog = GetDialog();
            var dialogResult = saveFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, so only an explicit true counts as a chosen
            // path. Cancelling yields null, which ends the loop in OnExecute.
            if (dialogResult == true)
            {
               return saveFileDialog.FileName;
            }

            return null;
        }

        private Microsoft.Win32.SaveFileDialog GetDialog()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog();
            var filterBuilder = new FileFilterBuilder();

            filterBuilder.Add(ProjectManager.DefaultProjectFileName, ProjectManager.DefaultProjectFileExtension);

            dialog.Title = SR.SaveProjectAsTitle;
            dialog.OverwritePrompt = true;
            dialog.CheckPathExists = true;
            dialog.Filter = filterBuilder.Filter;
            dialog.FilterIndex = 0;
            // CheckFileExists is false so that a file name that does not exist yet can be entered,
            // while OverwritePrompt still asks before an existing file is replaced.
            dialog.CheckFileExists = false;

            if (_projectManager.IsProjectLoaded)
            {
                dialog.FileName = _projectManager.CurrentProject.Name;
            }

            dialog.InitialDirectory = _initialDirectoryManager.GetInitialDirectory();

            return dialog;
        }
        #endregion

    }
}
