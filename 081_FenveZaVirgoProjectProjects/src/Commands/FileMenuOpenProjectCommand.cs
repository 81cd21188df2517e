using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.ActivityShell.Contracts.Commands.Utils;
using FenveZa.Common.Extensions;
using FenveZa.Core;
using FenveZa.ActivityShell.Contracts;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Tree;
using FenveZa.Virgo.Project.Projects.FileHandling;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.Project.Projects.Strings;
using FenveZa.Services.Files.Extensions;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    /// <summary>
    /// Manages a command for opening a project.
    /// </summary>
    [ExportCommand]
    public class FileMenuOpenProjectCommand : ProjectCommand
    {
        #region Imports
        [Import]
        private IArchiveManager _archiveManager;

        [Import]
        private IInitialDirectoryManager _initialDirectoryManager;

        [Import]
        private IFileExtensionManager _fileExtensionManager;
        #endregion


        public FileMenuOpenProjectCommand()
            : base(SR.OpenProjectCommandText, "FileMenuOpenProjectCommand", typeof(ProjectCommand),
                   SR.OpenProjectCommandDescription)
        {
            // Binds Ctrl+O; a null parse result leaves the command without a shortcut.
            InputGesture gesture = KeyGestureParseService.ConvertFromString("Key.O ModifierKeys.Control");
            if (gesture != null)
                InputGestures.Add(gesture);
        }
        public override int SortIndex
        {
            get { return 200; }
        }

        public override string Group
        {
            get { return "Project"; }
        }

        public override string KeyTipAccessText
        {
            get { return "O"; }
        }

        #region Command logic

        /// <summary>
        /// This property indicates whether the command should appear in menu context.
        /// </summary>
        /// <returns>The availability.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // Shown only on the tree item present when no project is loaded.
            return commandContext != null && commandContext.Parameter is INoProjectLoadedTreeItem;
        }

        /// <summary>
        /// This property determines if a command can execute.
        /// </summary>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        /// <summary>
        /// This executes the command.
        /// </summary>
        protected override void OnExecute(CommandContext commandContext)
        {
            // The path is either passed in as a string or picked by the user; a cancelled dialog
            // yields null.
            string filePath = GetFilePath(commandContext);
            // File.Exists returns false for null, so a cancelled dialog ends the command quietly.
            if (File.Exists(filePath))
            {
                Logger.Info("Opening file " + filePath);
                using (new WaitCursor())
                {
                    // Open failures are only logged; the user sees no message from here.
                    try
                    {
                        _fileExtensionManager.Open(filePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to open file " + filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>The file path.</returns>
        private string GetFilePath(CommandContext commandContext)
        {
            //Open the file selected in explorer
            if (commandContext.Parameter is string)
            {
                // A string parameter skips the dialog, with no check of its extension.
                return commandContext.Parameter as string;
            }
            //Open the file found from the dialog
            return PromptForFilePath();
        }

        /// <summary>
        /// Prompts the user to select a file path.
        /// </summary>
        /// <returns>The project file path.</returns>
        private string PromptForFilePath()
        {
            OpenFileDialog dialog = GetDialog();

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Gets a configured open file dialog.
        /// </summary>
        /// <returns>The dialog instance.</returns>
        private OpenFileDialog GetDialog()
        {
            // CheckFileExists makes the dialog accept only existing files.
            return new OpenFileDialog
            {
                Title = SR.OpenProjectTitle,
                ShowReadOnly = true,
                Filter = GetFileFilter(),
                FilterIndex = 0,
                CheckFileExists = true,
                InitialDirectory = _initialDirectoryManager.GetInitialDirectory()
            };
        }

        /// <summary>
        /// Gets the file filter.
        /// </summary>
        /// <returns>The file filter.</returns>
        private string GetFileFilter()
        {
            var builder = new FileFilterBuilder();

            // The project file type comes first, so it is the default filter entry.
            builder.Add(ProjectManager.DefaultProjectFileName, ProjectManager.DefaultProjectFileExtension);

            //add filters based on our supported file formats
            var filters = _archiveManager.GetFileExtensionFilters();
            // Each archive format adds its own filter after the project entry.
            foreach (string filter in filters)
            {
                builder.AddFilter(filter);
            }
            return builder.Filter;
        }

        #endregion
    }
}
