using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Assigners;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.Utilities;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Wizard.Utilities;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Wizard.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Navigation.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels
{
    /// <summary>
    /// The Autotune tool's main view model: holds the tool configuration, its parameter factory, the drive's
    /// sequencer flags and the commands and tools the pages link to, and steps through the wizard's pages
    /// (config, preconditions, run, results); a page that is not complete keeps the wizard from going on.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.Autotune")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : DriveViewCommon.Main.ViewModels.LiveMainViewModel
    {
        /// <summary>
        /// The parameters an autotune measures and may change, kept for the results page to revert (chosen: the
        /// motor setup's (166) names for them).
        /// </summary>
        private static readonly string[] TunableParameterNames =
        {
            "StatorResistance", "TransientInductance", "StatorInductance", "MotorLoadInertia", "CurrentControllerKp", "CurrentControllerKi"
        };

        private IWizardPage _currentPage;

        internal ToolConfig Config { get; private set; }

        internal ParameterFactory ParameterFactory { get; private set; }

        internal SequencerViewModel Sequencer { get; private set; }

        internal CommandAssigner CommandAssigner { get; private set; }

        internal ToolAssigner ToolAssigner { get; private set; }

        internal TunableParameterCollection TunableParameters { get; private set; }

        public WizardHeaderViewModel WizardHeader { get; private set; }

        public WizardSummaryViewModelBase WizardSummary { get; private set; }

        public IWizardPage CurrentPage
        {
            get { return _currentPage; }
        }

        /// <summary>
        /// The summary of the choices shows after the first page.
        /// </summary>
        public bool IsWizardSummaryVisible
        {
            get { return _currentPage != null && _currentPage != WizardHeader.Pages.First; }
        }

        public override void OnModeChange(IEnum newMode)
        {
            base.OnModeChange(newMode);
            if (IsInitialised)
            {
                // The tests depend on the mode: the questions are asked again.
                var configPage = (ConfigPageViewModel)WizardHeader.Pages.First;
                configPage.ChangeDriveMode();
                GoToPage(configPage);
            }
        }

        /// <summary>
        /// Closing the tool leaves the current page, so a running test's control word is taken back.
        /// </summary>
        public override void OnViewClosed()
        {
            base.OnViewClosed();
            _currentPage?.DeactivatePage();
        }

        /// <summary>
        /// The factory comes first: it clears ViewParameters and the others create their parameters through it.
        /// </summary>
        protected override void InitialiseMain()
        {
            ParameterFactory = new ParameterFactory(this);
            Config = ToolConfig.Create(ViewDevice);
            Config.Initialise(this);
            Sequencer = new SequencerViewModel(this);
            CommandAssigner = new CommandAssigner();
            ToolAssigner = new ToolAssigner(AssociatedObject);
            TunableParameters = new TunableParameterCollection(
                TunableParameterNames.Select(ParameterFactory.CreateTunableParameter).OfType<TunableParameter>().ToList());

            PageCollection pages = new PageFactory().CreatePages();
            foreach (ToolPageViewModel page in pages)
            {
                page.Initialise(this);
            }

            WizardHeader = new WizardHeaderViewModel(pages, ViewDevice.Parameter("AutoTune"));
            WizardSummary = new WizardSummaryViewModel(new WizardSummaryElementFactory(Config));
            GoToPage(pages.First);
        }

        private void GoToPage(IWizardPage page)
        {
            if (_currentPage != null)
            {
                _currentPage.NavigationRequested -= OnCurrentPage_NavigationRequested;
                _currentPage.DeactivatePage();
            }

            WizardHeader.BackButton.CurrentPage = page;
            WizardHeader.NextButton.CurrentPage = page;
            _currentPage = page;
            _currentPage.NavigationRequested += OnCurrentPage_NavigationRequested;
            WizardHeader.Pages.UpdateProgressLocations(page);
            if (IsWizardSummaryVisible)
            {
                WizardSummary.PopulateWizardSummaryElements();
            }

            page.ValidatePage();
            page.ActivatePage();
            RaisePropertyChanged(() => CurrentPage);
            RaisePropertyChanged(() => IsWizardSummaryVisible);
        }

        private void OnCurrentPage_NavigationRequested(object sender, NavigationEventArgs e)
        {
            // Going on needs the current page complete; going back is always allowed.
            if (e.DestinationPage == _currentPage.NextPage && !((ToolPageViewModel)_currentPage).CanGoForward)
            {
                return;
            }

            GoToPage(e.DestinationPage);
        }
    }
}
