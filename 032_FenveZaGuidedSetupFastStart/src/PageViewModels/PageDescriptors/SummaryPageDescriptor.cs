/*
 * Describes the "Summary" page, whose view model is created lazily on the first read of ViewModel.
 * Its page is always applicable.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels.PageDescriptors
{
    public class SummaryPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy holds one instance that is shared by every read of ViewModel.
        /// </summary>
        private readonly Lazy<SummaryPageViewModel> _lazy;

        public SummaryPageDescriptor(Lazy<SummaryPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Summary";

        /// <summary>
        /// int.MaxValue is the largest possible int, so no other page can have a higher index than
        /// this one.
        /// </summary>
        public int Index => int.MaxValue;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Statically bound, so always applicable
            return true;
        }
    }
}
