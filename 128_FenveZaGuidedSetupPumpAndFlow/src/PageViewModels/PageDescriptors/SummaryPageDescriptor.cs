/*
 * Describes the summary page, with identifier "Summary". Its index is int.MaxValue, the largest
 * int and above every other descriptor's index here. It always applies, and its view model is
 * created lazily on first access.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class SummaryPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<SummaryPageViewModel> _lazy;

        public SummaryPageDescriptor(Lazy<SummaryPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Summary";

        public int Index => int.MaxValue;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }

}
