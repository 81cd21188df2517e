/*
 * Drives a two-step reset prompt. ResetCommand sets DriveDefaultConfirmApplicable to true to show
 * the confirmation, and RejectResetCommand sets it back to false. ConfirmResetCommand is the
 * coordinator's own command, so its execution and availability are decided there.
 * DriveDefaultApplicable asks that command's CanExecute with a null parameter on each read.
 */
namespace RENLEZA.Aoi.PageViewModels.Welcome.S100
{
    using System.Windows.Input;
    using RENLEZA.Aoi.Commands;
    using RENLEZA.Aoi.Coordinators.S100;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.ViewModels;

    public class WelcomePageViewModel : PageViewModelBase
    {
        #region Constructors and Destructors

        public WelcomePageViewModel(IPageViewModelAggregateService aggregateService, IWelcomePageSetupCoordinator coordinator)
            : base(aggregateService)
        {
            // Both local commands can always execute; they only toggle the confirmation flag.
            this.ResetCommand = new SimpleCommand(this.ResetCommandAction, o => true);
            this.RejectResetCommand = new SimpleCommand(this.RejectResetCommandAction, o => true);
            // The coordinator's command instance is exposed unchanged, so the view invokes the
            // coordinator directly.
            this.ConfirmResetCommand = coordinator.ResetCommand;
        }

        #endregion

        #region Public Properties

        public ICommand ResetCommand { get; }

        public ICommand ConfirmResetCommand { get; }

        public ICommand RejectResetCommand { get; }

        /// <summary>
        /// Evaluated on every read and never announced by this class, so the view sees a change
        /// only when it rereads the property.
        /// </summary>
        public bool DriveDefaultApplicable => this.ConfirmResetCommand.CanExecute(null);

        private bool _driveDefaultConfirmApplicable;

        public bool DriveDefaultConfirmApplicable
        {
            get
            {
                return this._driveDefaultConfirmApplicable;
            }

            set
            {
                // Set true by ResetCommand and false by RejectResetCommand.
                SetProperty(ref _driveDefaultConfirmApplicable, value);
            }
        }

        #endregion

        private void ResetCommandAction(object obj)
        {
            this.DriveDefaultConfirmApplicable = true;
        }

        private void RejectResetCommandAction(object obj)
        {
            this.DriveDefaultConfirmApplicable = false;
        }
    }
}
