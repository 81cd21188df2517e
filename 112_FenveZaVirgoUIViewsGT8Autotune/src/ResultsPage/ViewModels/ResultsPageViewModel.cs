using FenveZa.Virgo.UI.Views.GT8.Autotune.Common.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ResultsPage.ViewModels
{
    /// <summary>
    /// The wizard's last page: the test that ran, the parameters it changed (which the user may revert) and the
    /// command that saves the drive's parameters.
    /// </summary>
    internal class ResultsPageViewModel : ToolPageViewModel
    {
        private MainViewModel _mainViewModel;

        public ResultsPageViewModel()
        {
            ChangedData = new ChangedDataViewModel();
            ParameterSaver = new ParameterSaverViewModel(SR.ParameterSaverSubtitle);
        }

        public ChangedDataViewModel ChangedData { get; private set; }

        public ParameterSaverViewModel ParameterSaver { get; private set; }

        /// <summary>
        /// The choices the test ran with.
        /// </summary>
        public WizardSummaryElementViewModelCollection Summary { get; private set; }

        internal override bool CanGoForward
        {
            get { return false; }
        }

        internal override void Initialise(MainViewModel mainViewModel)
        {
            ChangedData.Initialise(mainViewModel);
            ParameterSaver.Initialise(mainViewModel);
            _mainViewModel = mainViewModel;
        }

        public override void ActivatePage()
        {
            ChangedData.HasReverted = false;
            ChangedData.SetChangedTunableParametersModifiedFlag();
            // The main view model has just filled its summary for this page.
            Summary = _mainViewModel.WizardSummary.WizardSummaryElements;
            RaisePropertyChanged(() => Summary);
            RaisePropertyChanged(() => ChangedData);
        }
    }
}
