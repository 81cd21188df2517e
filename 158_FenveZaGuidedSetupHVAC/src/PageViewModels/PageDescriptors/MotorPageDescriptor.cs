/*
 * Page descriptor for motor setup, with identifier "Motor" and index 10, the lowest positive Index
 * among the descriptors. It is always applicable and defers creating its view model.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels.PageDescriptors
{
    public class MotorPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Wrapped in Lazy so that building the descriptor does not also build MotorPageViewModel.
        /// </summary>
        private readonly Lazy<MotorPageViewModel> _pageViewModel;

        public MotorPageDescriptor(Lazy<MotorPageViewModel> pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public string Identifier => "Motor";
        public int Index => 10;

        public Shared.ViewModels.PageViewModelBase ViewModel => _pageViewModel.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
