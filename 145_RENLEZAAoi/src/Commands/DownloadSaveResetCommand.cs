/*
 * Command that first downloads parameters through the apply-setup helper and then asks the drive
 * reset service to save and reset the drive and option modules. It is always executable, and
 * RaiseCanExecuteChanged has the EventHandler shape so it can be attached directly to other
 * events.
 */
using System;
using System.Windows.Input;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Helpers;

namespace RENLEZA.Aoi.Commands
{
    public class DownloadSaveResetCommand : ICommand
    {
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IDriveResetService _driveResetService;

        public DownloadSaveResetCommand(IApplySetupCoordinatorHelper coordinatorHelper, IDriveResetService driveResetService)
        {
            _coordinatorHelper = coordinatorHelper;
            _driveResetService =  driveResetService;
        }

        public void Execute(object parameter)
        {
            // The download comes first; save and reset only starts after it returns.
            _coordinatorHelper.DownloadToDrive();
            _driveResetService.SaveAndResetDriveAndOptionModules();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, new EventArgs());
        }
    }
}
