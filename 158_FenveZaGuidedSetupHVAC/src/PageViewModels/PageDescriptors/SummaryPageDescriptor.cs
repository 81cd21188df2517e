/*
 * Describes the summary page with identifier "Summary". It is always applicable, and its view
 * model is created lazily on first use.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;


namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class SummaryPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<SummaryPageViewModel> _pageViewModel;

        public SummaryPageDescriptor(Lazy<SummaryPageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "Summary";
        /// <summary>
        /// Int32.MaxValue, so no other descriptor's Index can be larger than this one.
        /// </summary>
        public int Index => Int32.MaxValue;

        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
