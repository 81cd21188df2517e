/*
 * Describes the option-module page, with identifier "OptionModule" and index 30, which is the
 * lowest index among these descriptors. It always applies. The wrapped Lazy defers building the
 * view model until ViewModel is first read.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.PageViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class OptionModulePageDescriptor : IPageDescriptor
    {
        private readonly Lazy<OptionModulePageViewModel> _lazy;

        public OptionModulePageDescriptor(Lazy<OptionModulePageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "OptionModule";

        public int Index => 30;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
