/*
 * Describes the "Motor" page with index 10, the lowest of the four descriptors. Its view model is
 * created through Lazy on the first read of ViewModel and reused after that.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels.PageDescriptors
{
    public class MotorPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// The lazy wrapper means that creating this descriptor does not construct the page view
        /// model.
        /// </summary>
        private readonly Lazy<MotorPageViewModel> _lazy;

        public MotorPageDescriptor(Lazy<MotorPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Motor";

        public int Index => 10;

        public PageViewModelBase ViewModel => _lazy.Value;

        /// <summary>
        /// The result does not depend on any state, so this page is never filtered out.
        /// </summary>
        public bool IsPageApplicable()
        {
            // Statically bound, so always applicable
            return true;
        }
    }
}
