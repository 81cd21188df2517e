/*
 * Describes the Summary page, which is always applicable. Its view model is built lazily on first
 * access.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class SummaryPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<SummaryPageViewModel> _lazy;

        public SummaryPageDescriptor(Lazy<SummaryPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Summary";
        /// <summary>
        /// int.MaxValue exceeds every other Index value here, so no descriptor can have a larger
        /// one.
        /// </summary>
        public int Index => int.MaxValue;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Unconditional, so the summary page is present in every setup.
            return true;
        }
    }
}
