/*
 * Describes the dry-well page, with identifier "DryWell" and index 100. It applies
 * unconditionally, and its view model is built only on the first ViewModel read, after which the
 * Lazy returns that same instance.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class DryWellPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<DryWellPageViewModel> _lazy;

        public DryWellPageDescriptor(Lazy<DryWellPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "DryWell";

        public int Index => 100;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
