/*
 * Describes the pump-clean page, with identifier "PumpClean" and index 120. It applies
 * unconditionally. Its view model is instantiated through the Lazy on the first ViewModel read and
 * the same object is returned after that.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class PumpCleanPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<PumpCleanPageViewModel> _lazy;

        public PumpCleanPageDescriptor(Lazy<PumpCleanPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "PumpClean";

        public int Index => 120;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }
}
