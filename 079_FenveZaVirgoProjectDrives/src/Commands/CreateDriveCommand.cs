using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Tasks;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.Project.Drives.Visual;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Dialogs.Services;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using CreateDriveTask = FenveZa.Virgo.Project.Drives.Tasks.CreateDriveTask;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// The Create Drive command.
	/// </summary>
	[ExportCommand("Project")]
	public class CreateDriveCommand : DeviceCommand, IRibbonProjectTabGroupedCommand
	{
		#region Fields

		/// <summary>
		/// The project manager.
		/// </summary>
		[Import]
		private IProjectManager _projectManager;

		/// <summary>
		/// The dialog host service.
		/// </summary>
		[Import]
		private Lazy<IDialogHostService> _dialogHostService;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CreateDriveCommand"/> class.
		/// </summary>
		public CreateDriveCommand() : base(
			SR.CreateDriveCommand_Label, "CreateDriveCommand", typeof(DeviceCommand), SR.CreateDriveCommand_ToolTip)
		{
			this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/CreateDriveCommand.png");
		}

		#endregion

		#region Properties

		/// <summary>
		/// A value indicating whether this instance has an image to use.
		/// </summary>
		/// <value><see langword="true"/> if an image can be used; otherwise, <see langword="false"/>.</value>
		public override bool HasImage
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the index which determines the location of the command relative to other commands.
		/// </summary>
		public override int SortIndex
		{
			get
			{
				return 10;
			}
		}

		/// <inheritdoc />
		public ProjectTabGroup ProjectTabGroup => ProjectTabGroup.Insert;

		/// <summary>The firmware classifier of the drive last created.</summary>
		public IClassifier DeviceInfo { get; private set; }

		/// <inheritdoc />
		public string GroupName => "Project.Add";

		/// <inheritdoc />
		public bool IsPrimary => true;

		#endregion

		#region Methods

		/// <summary>
		/// Determines if the command is available in the given context.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>A boolean indicating whether the command is available.</returns>
		protected override bool OnisAvailable(DeviceCommandContext commandContext)
		{
			// Available only when the parameter is a project; enabled only when the current
			// project exists and is editable.
			return commandContext?.Parameter is IProject;
		}

		/// <summary>
		/// Indicates whether or not this command should be enabled.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns><c>true</c> when an <see cref="IProject"/> command is the current active project and is editable otherwise <c>false</c>.</returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			IProject activeProject = _projectManager.CurrentProject;
			return activeProject != null && activeProject.IsEditable;
		}

		/// <summary>
		/// Executes <see cref="CreateDriveCommand"/>.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		protected override void OnExecute(DeviceCommandContext commandContext)
		{
			// Guards against a project unloaded after CanExecute was checked.
			if (!_projectManager.IsProjectLoaded)
			{
				return;
			}

			// TryGetInstance may return null, which would throw on the next use of the dialog.
			INewDriveDialog dialog = IoC.TryGetInstance<INewDriveDialog>();

			if (commandContext.Parameter is IClassifier classifier)
			{
				//	preselect a drive type
				dialog.DialogContext.DriveTypeClassifier = classifier;
			}

			if (_dialogHostService.Value.ShowDialog(dialog))
			{
				// we want to directly translate the dialog data into our drive project setup
				// to ensure this we set up the dialog in a way in which we can simply set its
				// context as a context for setting up our drive
				var driveContext = dialog.DialogContext;
				// The chosen firmware classifier is kept on the command as its device info before
				// the drive is created.
				this.DeviceInfo = driveContext.FirmwareVersionClassifier;

				// The dialog context serves directly as the drive setup context, so what the user
				// picked is used unchanged.
				CreateDriveTask driveTask = new CreateDriveTask(driveContext);
				driveTask.Execute();
			}
		}

		#endregion
	}
}
