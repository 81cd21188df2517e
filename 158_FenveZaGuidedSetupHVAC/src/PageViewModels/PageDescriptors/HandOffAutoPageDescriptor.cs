/*
 * Describes the hand-off-auto page with identifier "HandOffAuto" and index 30, which falls between
 * the option module (20) and PID (40) indexes. IsPageApplicable returns true unconditionally.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class HandOffAutoPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<HandOffAutoPageViewModel> _pageViewModel;

        public HandOffAutoPageDescriptor(Lazy<HandOffAutoPageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "HandOffAuto";
        public int Index => 30;

        /// <summary>
        /// Reading this forces the Lazy, which constructs the view model on the first access only.
        /// </summary>
        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
