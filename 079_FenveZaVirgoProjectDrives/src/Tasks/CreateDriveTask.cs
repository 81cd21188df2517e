/*
 * Creates a new drive from the new-drive dialog context as a progress task. DoMain builds the
 * device through the drive factory against the current project and, when the context asks for a
 * four-quadrant power stage, resets one menu's parameters to their defaults. DoAfter then adds
 * that device to the current project, saves the project and opens the drive's initial views when a
 * workspace is available. _newDrive carries the result from DoMain to DoAfter, and DoCancel clears
 * it so DoAfter does nothing.
 */
using FenveZa.Core;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Tasks;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Tasks
{
    using System.ComponentModel.Composition;
    using System.Threading;
    using Devices;
    using Menus;
    using Parameters;
    using Virgo.ProjectActivity;
    using Virgo.ProjectActivity.Workspace;

    public class CreateDriveTask : ProgressTask
    {
        /// <summary>
        /// The imported services are filled by composition, not by the constructor; the progress
        /// texts and DoMain dereference them, so they must be set before either is used.
        /// </summary>
        [Import] private IDriveNameAdjuster _driveNameAdjuster;

        [Import] private ICommsAddressDescriber _commsAddressDescriber;

        [Import] private IProjectManager _projectManager;

        [Import] private IDriveFactory _driveFactory;

        private readonly INewDriveDialogContext _newDriveDialogContext;

        private IDevice _newDrive;
        
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public CreateDriveTask(INewDriveDialogContext newDriveDialogContext)
        {
            Requires.NotNull(newDriveDialogContext, nameof(newDriveDialogContext));

            // A thread name that is already set is left untouched.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "CreateDriveTaskThread";
            }

            _newDriveDialogContext = newDriveDialogContext;
        }

        public override string ProgressTitle
        {
            get
            {
                // The title shows the adjusted drive name rather than the raw name from the
                // dialog.
                var driveName = _driveNameAdjuster.GetAdjustedDriveName(_newDriveDialogContext.DriveName);
                return string.Format(Strings.CreateDriveTask.ProgressCreateDriveTitleFormat, driveName);
            }
        }

        public override string ProgressSubtitle
        {
            get
            {
                // The subtitle is formatted from the firmware classifier's device name and a
                // description of the chosen comms address.
                return string.Format(Strings.CreateDriveTask.ProgressCreateDriveSubtitleFormat,
                    _newDriveDialogContext.FirmwareVersionClassifier.DeviceName,
                    _commsAddressDescriber.GetCommsAddressDescription(_newDriveDialogContext.CommsAddress));
            }
        }

        public override CompletedClosureType CompletedClosure
        {
            get { return CompletedClosureType.CompletedCanClose; }
        }
        
        public override void DoMain()
        {
            _newDrive = _driveFactory.CreateDrive(_projectManager.CurrentProject, _newDriveDialogContext);

            // Nothing is changed when the factory returned null or a device without a classifier;
            // a null context or a null power-stage flag counts as false.
            if (_newDrive?.Classifier != null)
            {
	            if (_newDriveDialogContext?.FourQuadrantPowerStage ?? false)
	            {
		            IMenu bregMenu = _newDrive.Menu(23);
		            if (bregMenu != null)
		            {
			            foreach (IParameter param in bregMenu.Parameters)
			            {
				            // Parameters marked NoDefault keep whatever value the factory gave
				            // them.
				            if (!param.NoDefault)
				            {
					            param.Value = param.Default;
				            }
			            }
		            }
	            }
            }
        }

        public override void DoAfter()
        {
	        if (_newDrive != null)
	        {

		        // A read-only project rejects the drive: the exception is logged, a message goes
		        // to the progress overlay and HasErrorMessages is set, but execution still
		        // continues to the save and view opening below.
		        try
		        {
			        _projectManager.CurrentProject.AddDrive(_newDrive);
		        }
		        catch (ProjectReadOnlyException ex)
		        {
			        HasErrorMessages = true;

			        var message = Strings.CreateDriveTask.CannotAddProjectReadOnly;
			        Log.Error(ex);
			        ProgressOverlay.AppendProgressLine(message);
		        }

		        // Runs whether or not AddDrive succeeded.
		        _projectManager.CurrentProject.Save();

		        var projectWorkspace = IoC.TryGetInstance<IProjectWorkspace>();

		        if (projectWorkspace != null)
		        {
			        // The cast requires the device created by the factory to implement IDrive;
			        // otherwise it throws InvalidCastException.
			        projectWorkspace.OpenInitialViewsForDrive((IDrive)_newDrive, false, false);
		        }
	        }
        }

        public override void DoBefore()
        {
        }

        /// <summary>
        /// A null device makes DoAfter skip adding, saving and opening views.
        /// </summary>
        public override void DoCancel()
        {
            _newDrive = null;
        }
    }
}
