/*
 * Describes the option module page with identifier "OptionModule" and index 20. It is always
 * applicable, and its view model is only built when ViewModel is first read.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.PageViewModels;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class OptionModulePageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Resolved on the first read of ViewModel and cached by the Lazy afterwards.
        /// </summary>
        private readonly Lazy<OptionModulePageViewModel> _pageViewModel;

        public OptionModulePageDescriptor(Lazy<OptionModulePageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "OptionModule";
        public int Index => 20;

        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
