using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Summary;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels
{
    /// <summary>
    /// The summary expander a wizard shows after its first page; the lines come from the factory
    /// each time the summary is shown.
    /// </summary>
    public abstract class WizardSummaryViewModelBase : ViewModelBase
    {
        private readonly IWizardSummaryElementFactory _factory;

        protected WizardSummaryViewModelBase(IWizardSummaryElementFactory factory)
        {
            _factory = factory;
            WizardSummaryElements = new WizardSummaryElementViewModelCollection();
        }

        public abstract string ExpanderTitle { get; }

        public abstract string ExpanderSubtitle { get; }

        public abstract string ExpanderToolTip { get; }

        public WizardSummaryElementViewModelCollection WizardSummaryElements { get; private set; }

        public void PopulateWizardSummaryElements()
        {
            WizardSummaryElements = _factory.CreateWizardSummaryElements();
            RaisePropertyChanged(nameof(WizardSummaryElements));
        }
    }
}
