/*
 * Describes the start-stop page, with identifier "StartStop" and index 70. IsPageApplicable
 * returns true with no check. The view model is not built when this descriptor is constructed,
 * only on the first read of ViewModel.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class StartStopPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<StartStopPageViewModel> _lazy;

        public StartStopPageDescriptor(Lazy<StartStopPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "StartStop";

        public int Index => 70;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
