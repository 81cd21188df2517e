/*
 * Describes the multi-leader page, with identifier "MultiLeader" and index 140, and a lazily
 * created view model. It applies only while the pump configuration's current control type is
 * MultiLeader, and that type is read on each call. The cascade descriptor tests the same property
 * against Cascade, so for any single control-type value at most one of the two applies.
 */
using System;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class MultiLeaderPageDescriptor : IPageDescriptor
    {
        private readonly IPumpConfiguration _configuration;
        private readonly Lazy<MultiLeaderPageViewModel> _lazy;

        public MultiLeaderPageDescriptor(IPumpConfiguration configuration, Lazy<MultiLeaderPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "MultiLeader";

        public int Index => 140;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return _configuration.CurrentPumpControlType == PumpControlType.MultiLeader;
        }
    }
}
