/*
 * Describes the BACnet page with the fixed identifier "Bacnet" and index 50. It is always
 * applicable, and its view model is built on the first read of ViewModel.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class BacnetPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// The Lazy caches its value, so the page view model is created once and then reused.
        /// </summary>
        private readonly Lazy<BacNetPageViewModel> _pageViewModel;

        public BacnetPageDescriptor(Lazy<BacNetPageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "Bacnet";
        public int Index => 50;

        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
