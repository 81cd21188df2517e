/*
 * Command that only asks the drive reset service to save and reset the drive and option modules,
 * with no download step. CanExecute is fixed at true, and RaiseCanExecuteChanged ignores its
 * arguments and reports this command as sender, so it can be hooked to any EventHandler-shaped
 * event.
 */
using System;
using System.Windows.Input;
using RENLEZA.Aoi.Services.DriveResetService;

namespace RENLEZA.Aoi.Commands
{
    public class SaveAndResetCommand : ICommand
    {
        private readonly IDriveResetService _driveResetService;


        public SaveAndResetCommand(IDriveResetService driveResetService)
        {
            _driveResetService = driveResetService;
        }
        
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _driveResetService.SaveAndResetDriveAndOptionModules();
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, new EventArgs());
        }

    }
}
