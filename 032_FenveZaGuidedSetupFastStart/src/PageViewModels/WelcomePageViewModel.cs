using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System.Windows.Input;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels
{
    /// <summary>
    /// View model representing the Page for Welcome.
    /// </summary>
    public class WelcomePageViewModel : PageViewModelBase
    {
        private bool _driveDefaultConfirmApplicable;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService"> Page view model aggregate service </param>
        /// <param name="coordinator"> The Welcome page setup Coordinator </param>
        public WelcomePageViewModel(IPageViewModelAggregateService aggregateService, IWelcomePageSetupCoordinator coordinator) 
            : base(aggregateService)
        {
            // Reset and reject can always execute and only show or hide the confirmation step. The
            // drive reset itself runs through the coordinator's command.
            ResetCommand = new SimpleCommand(ResetCommandAction, o => true);
            RejectResetCommand = new SimpleCommand(RejectResetCommandAction, o => true);
            // This command is taken from the coordinator once. DriveDefaultApplicable asks its
            // CanExecute on every read, but nothing here raises a change when that answer changes.
            ConfirmResetCommand = coordinator.ResetCommand;
        }

        /// <summary>
        /// Reset command
        /// </summary>
        public ICommand ResetCommand { get; }

        /// <summary>
        /// Confirm reset command
        /// </summary>
        public ICommand ConfirmResetCommand { get; }

        /// <summary>
        /// Reject reset command
        /// </summary>
        public ICommand RejectResetCommand { get; }

        /// <summary>
        /// Drive default applicable
        /// </summary>
        public bool DriveDefaultApplicable => ConfirmResetCommand.CanExecute(null);

        /// <summary>
        /// Drive default Confirm applicable
        /// </summary>
        public bool DriveDefaultConfirmApplicable
        {
            get => _driveDefaultConfirmApplicable;
            set => SetProperty(ref _driveDefaultConfirmApplicable, value);
        }

        #region Private Helpers

        private void ResetCommandAction(object obj)
        {
            // Only shows the confirmation step; nothing is reset until ConfirmResetCommand runs.
            DriveDefaultConfirmApplicable = true;
        }

        private void RejectResetCommandAction(object obj)
        {
            DriveDefaultConfirmApplicable = false;
        }

        #endregion
    }
}
