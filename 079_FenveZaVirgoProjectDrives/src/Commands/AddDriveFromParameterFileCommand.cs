using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// Add a drive from a parameter file.
    /// </summary>
    [ExportCommand]
    public class AddDriveFromParameterFileCommand : DeviceCommand, IRibbonProjectTabGroupedCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDriveFromParameterFileCommand"/> class.
        /// </summary>
        public AddDriveFromParameterFileCommand() : base(SR.AddDriveFromParameterFileCommand_Title, "ProjectAddDriveFromParameterFileCommand", typeof(DeviceCommand), SR.AddDriveFromParameterFileCommand_Tooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/AddDriveFromParameterFileCommand.png");
        }

        #endregion Constructor

        #region Data

        ///<summary>
        /// Retrieves the project manager object. 
        ///</summary>
        [Import]
        private IProjectManager _projectManager;

        /// <summary>
        /// The drive factory object.
        /// </summary>
        [Import]
        private IDriveFactory _driveFactory;

        /// <summary>
        /// The progress overlay.
        /// </summary>
        [Import]
        private IProgressOverlay _progress;

        #endregion Data

        #region IRibbonCommand Members

        /// <summary>
        /// Gets a value indicating whether this command has an image.
        /// </summary>
        public override bool HasImage
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public override int SortIndex
        {
            get { return 11; }
        }

        #endregion IRibbonCommand Members

        #region Command Members

        /// <summary>
        /// Determine whether the command is available for a given command context
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the command is available for the command context,<c>false</c> otherwise.</returns>
        protected override bool OnisAvailable(DeviceCommandContext commandContext)
        {
            return commandContext?.Parameter is IProject;
        }

        /// <summary>
        /// Determine whether the command can be invoked.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        /// <c>true</c> if the command is available for the parameter object, otherwise <c>false</c>
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            IProject p = _projectManager.CurrentProject;
            if (p != null)
            {
                return p.IsEditable;
            }
            return false;
        }

        /// <summary>
        /// Executes the attached command.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(DeviceCommandContext commandContext)
        {
            if (!_projectManager.IsProjectLoaded) return;
            IProject proj = _projectManager.CurrentProject;

            string[] filesToLoad;
            // A list of file paths passed as the parameter skips the dialog. Any other parameter
            // type, including a string array, falls through to the dialog.
            List<string> files = commandContext.Parameter as List<string>;
            if (files != null)
            {
                filesToLoad = files.ToArray();
            }
            else
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Multiselect = true;
                dlg.Filter = ParameterFileExtensions.ParameterFileFilterText;
                bool? showDialog = dlg.ShowDialog();
                // A null result (dialog closed) and false (cancelled) both end the command before
                // the progress overlay starts.
                if (showDialog != true)
                {
                    return;
                }

                filesToLoad = dlg.FileNames;
            }
            // The overlay is started here on the calling thread, before the task exists, so the
            // continuation below always has something to stop.
            if (_progress != null)
            {
                _progress.Start(string.Format(SR.ProgressAddDrivesTitleFormat, proj.Name));
                _progress.ThrowIfCancellationRequested();
            }

            // Both values are captured on the UI thread, because the task runs on a pool thread
            // where the current context and UI culture differ.
            var synchronizationContext = SynchronizationContext.Current;
            var currentUICulture = Thread.CurrentThread.CurrentUICulture;
            Task task = new Task(() => DoTask(proj, filesToLoad, synchronizationContext, currentUICulture));
            // Stop runs on the UI thread whether the task ends normally or by an exception,
            // because the continuation has no condition on the task state.
            task.ContinueWith((t) => { _progress.Stop(); }, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
        }

        /// <summary>
        /// Perform add drives task
        /// </summary>
        /// <param name="proj">The project.</param>
        /// <param name="filesToLoad">The selected drive files.</param>
        /// <param name="context">The synchronization context.</param>
        /// <param name="currentUICulture">The current ui culture.</param>
        private void DoTask(IProject proj, string[] filesToLoad, SynchronizationContext context, CultureInfo currentUICulture)
        {
            // Restores the UI culture captured on the calling thread, so text and logging on this
            // pool thread use the same culture as the UI.
            Thread.CurrentThread.CurrentUICulture = currentUICulture;
            // Pool threads are reused and a thread name can be set only once. Setting it a second
            // time throws, so it is set only while still null.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "AddDriveFromParameterFileCommandThread";
            }

            try
            {
                foreach (string filename in filesToLoad)
                {
                    // Each file has its own try block, so one bad file is logged and skipped and
                    // the rest still load. A null drive is skipped without logging.
                    try
                    {
                        Logger.Info("Creating drive from parameter file {0}...", filename);
                        IDrive newDrive = _driveFactory.CreateDrive(proj, filename);
                        if (newDrive != null)
                        {
                            // The project is changed only on the UI context. Each add is posted
                            // and not waited for, so drives may still be added after the overlay
                            // has stopped.
                            context.Post(state => proj.AddDrive(newDrive), null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion
        #region IRibbonTabGroupedCommand Members

        /// <summary>
        /// Gets the project tab group.
        /// </summary>
        /// <value>The project tab group.</value>
        public ProjectTabGroup ProjectTabGroup
        {
            get { return ProjectTabGroup.Normal; }
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupName
        {
            get { return "Project.Add"; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is primary.
        /// </summary>
        /// <value><c>true</c> if this instance is primary; otherwise, <c>false</c>.</value>
        public bool IsPrimary
        {
            get { return false; }
        }

        #endregion IRibbonTabGroupedCommand Members
    }
}
