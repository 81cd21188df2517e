/*
 * Describes the no-flow page, with identifier "NoFlow" and index 90. It has no applicability
 * condition, so IsPageApplicable always returns true. Its view model is constructed on the first
 * ViewModel read and reused afterwards.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class NoFlowPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<NoFlowPageViewModel> _lazy;

        public NoFlowPageDescriptor(Lazy<NoFlowPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "NoFlow";

        public int Index => 90;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
