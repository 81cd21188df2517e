using FenveZa.GuidedSetup.Shared.PageDescriptor;
using System;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class PumpingModePageDescriptor : IPageDescriptor
    {
        //================================================ V a r i a b l e s 
        #region PRIVATE VARIABLES
        private readonly Lazy<PumpingModePageViewModel> _pageViewModel;
        #endregion PRIVATE VARIABLES
        //================================================ C o n s t r u c t i o n 
        public PumpingModePageDescriptor(Lazy<PumpingModePageViewModel> pageViewModel)
        {
            // Stored unevaluated so the page view model is only built when ViewModel is first
            // read.
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "PumpingMode";
        /// <summary>
        /// Int32.MinValue keeps pumping mode ahead of every other page, provided pages are ordered
        /// by Index; any new page needs an Index above this.
        /// </summary>
        public int Index => Int32.MinValue;

        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
