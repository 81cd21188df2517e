/*
 * Describes the "Control" page with index 20, set against 10 for Motor, 30 for Speed and
 * int.MaxValue for Summary. Its view model is created on the first read of ViewModel.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels.PageDescriptors
{
    public class ControlPageDescriptor : IPageDescriptor
    {
        /// <summary>
        /// Lazy builds the view model once and returns that same instance on every later read.
        /// </summary>
        private readonly Lazy<ControlPageViewModel> _lazy;

        public ControlPageDescriptor(Lazy<ControlPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "Control";

        public int Index => 20;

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
