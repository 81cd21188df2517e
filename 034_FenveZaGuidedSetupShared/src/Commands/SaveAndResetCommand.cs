/*
 * Runs only the drive reset service's save and reset of the drive and option modules, with no
 * download before it. It ignores the parameter, and CanExecute returns true in every case.
 */
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using System;
using System.Windows.Input;

namespace FenveZa.GuidedSetup.Shared.Commands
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

        /// <summary>
        /// Sends a fresh EventArgs with this command as the sender, whatever the caller passed. It
        /// skips raising when no handler is subscribed.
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
