/*
 * Describes the "Speed" page with index 30, above Motor at 10 and Control at 20 and below Summary.
 * Its view model is created on the first read of ViewModel.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels.PageDescriptors
{
    public class SpeedPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy builds the view model the first time it is needed and returns the same instance
        /// afterwards.
        /// </summary>
        private readonly Lazy<SpeedPageViewModel> _lazy;

        public SpeedPageDescriptor(Lazy<SpeedPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Speed";

        public int Index => 30;

        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// The result does not depend on the device or on any settings.
        /// </summary>
        public bool IsPageApplicable()
        {
            // Statically bound, so always applicable
            return true;
        }
    }
}
