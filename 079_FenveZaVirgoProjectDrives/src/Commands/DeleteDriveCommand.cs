using System.Windows;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Services.UI.Workspace;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.UICommon.WPFCustomControls;
using ProjectConstants = FenveZa.Virgo.ProjectActivity.Constants.ProjectIds;
using ResourceStrings = FenveZa.Virgo.Project.Drives.Strings.SR;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// Command which deletes the device from the project
    /// </summary>
    public abstract class DeleteDriveBase : Command
    {
        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>
        /// The sort index.
        /// </value>
        public override int SortIndex
        {
            // 1000 is used for both this base and DeleteDriveCommand, so the two sort at the same
            // position.
            get { return 1000 + 0; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteDriveBase" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="name">The name.</param>
        /// <param name="ownerType">Type of the owner.</param>
        /// <param name="tooltip">The tooltip.</param>
        protected DeleteDriveBase(string text, string name, System.Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }
    }

    /// <summary>
    /// Command which deletes the device from the project
    /// </summary>
    [ExportCommand("Project")]
    public class DeleteDriveCommand : DeleteDriveBase
    {
        private IProjectManager _projectManager = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteDriveCommand" /> class.
        /// </summary>
        public DeleteDriveCommand()
            : base(ResourceStrings.DeleteDriveFromProject_Label,
                "DeleteDriveCommand",
                typeof(DeleteDriveBase),
                ResourceStrings.DeleteDriveFromProject_Tooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DriveRemove.png");
        }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>
        /// The sort index.
        /// </value>
        public override int SortIndex
        {
            get { return 1000 + 0; }
        }

        /// <summary>
        /// Called when [can execute].
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute] the specified command context; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Always enabled. Availability depends only on OnIsAvailable, which requires an
            // IDevice parameter.
            return true;
        }

        /// <summary>
        /// Called when [is available].
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        ///   <c>true</c> if [is available] [the specified command context]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext.Parameter is IDevice;
        }

        /// <summary>
        /// Called when [execute].
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            if (commandContext.Parameter is IDevice)
            {
                IDevice drive = commandContext.Parameter as IDevice; // Delete this drive

                // Display message and ask if they are sure before deleting
                if (MessageDialog.Show(ResourceStrings.DeleteDriveConfirmation, ResourceStrings.DeleteDriveFromProject_Label, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.OK) == MessageBoxResult.Cancel)
                {
                    return;
                }

                // Resolved lazily on first use and then kept for the life of this command
                // instance.
                if (_projectManager == null)
                {
                    _projectManager = IoC.GetInstance<IProjectManager>();
                }

                try
                {
                    using (new WaitCursor())
                    {
                        // The drive is deleted only if every view for it closed. If closing is
                        // refused, the project and the drive are left unchanged and no message is
                        // shown.
                        if (IoC.GetInstance<IWorkspaceManager>(ProjectConstants.WorkspaceManager).CloseAllViewsForObject(drive))
                        {
                            _projectManager.CurrentProject.DeleteDrive(drive);
                            // The save comes right after the delete so the removal is persisted.
                            // The drive is disposed last, after nothing in the project refers to
                            // it.
                            _projectManager.CurrentProject.Save();
                            drive.Dispose();
                        }
                    }
                }
                catch (ProjectReadOnlyException)
                {
                    MessageDialog.Warning(ResourceStrings.DeleteFailProjectReadOnly, ResourceStrings.DeleteDriveFromProject_Label);
                }
            }
        }
    }
}
