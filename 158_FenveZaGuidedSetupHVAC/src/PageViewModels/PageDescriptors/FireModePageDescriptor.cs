/*
 * Page descriptor for fire mode, with identifier "FireMode" and index 60. It is never reported
 * inapplicable, and its view model is created only when ViewModel is first read.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class FireModePageDescriptor: IPageDescriptor
    {
        private readonly Lazy<FireModePageViewModel> _pageViewModel;

        public FireModePageDescriptor(Lazy<FireModePageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "FireMode";
        public int Index => 60;
        /// <summary>
        /// Later reads return the same FireModePageViewModel cached by the Lazy.
        /// </summary>
        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
