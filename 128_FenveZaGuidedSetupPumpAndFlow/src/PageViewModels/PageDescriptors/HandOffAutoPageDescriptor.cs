/*
 * Describes the hand-off-auto page, with identifier "HandOffAuto" and index 40. IsPageApplicable
 * always returns true. Reading ViewModel makes the Lazy create the view model the first time and
 * reuse it afterwards.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class HandOffAutoPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<HandOffAutoPageViewModel> _lazy;

        public HandOffAutoPageDescriptor(Lazy<HandOffAutoPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "HandOffAuto";

        public int Index => 40;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
