/*
 * Runs two steps when executed: it asks the coordinator helper to download to the drive, then asks
 * the drive reset service to save and reset the drive and option modules. CanExecute returns true
 * in every case, and the parameter is ignored.
 */
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using System;
using System.Windows.Input;

namespace FenveZa.GuidedSetup.Shared.Commands
{
    public class DownloadSaveResetCommand : ICommand
    {
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IDriveResetService _driveResetService;

        public DownloadSaveResetCommand(IApplySetupCoordinatorHelper coordinatorHelper, IDriveResetService driveResetService)
        {
            _coordinatorHelper = coordinatorHelper;
            _driveResetService = driveResetService;
        }

        public void Execute(object parameter)
        {
            // The download comes first. If it throws, the save and reset on the next line does not
            // run.
            _coordinatorHelper.DownloadToDrive();
            _driveResetService.SaveAndResetDriveAndOptionModules();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }


        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises CanExecuteChanged with this command as the sender and a new EventArgs, ignoring
        /// the sender and args passed in. When no handler is attached, nothing happens.
        /// </summary>
        public void RaiseCanExecuteChanged(object sender, EventArgs e)
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }
    }
}
