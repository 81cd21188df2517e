/*
 * Describes the volume-and-flow page, with identifier "VolumeAndFlow" and index 80. It applies in
 * every configuration. Its view model is produced by the Lazy when ViewModel is first read and is
 * reused for later reads.
 */
using System;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class VolumeAndFlowPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<VolumeAndFlowPageViewModel> _lazy;

        public VolumeAndFlowPageDescriptor(Lazy<VolumeAndFlowPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "VolumeAndFlow";

        public int Index => 80;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return true;
        }
    }   
}
