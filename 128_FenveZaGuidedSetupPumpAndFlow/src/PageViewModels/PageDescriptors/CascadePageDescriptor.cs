/*
 * Describes the cascade page, with identifier "Cascade" and index 130, whose view model is created
 * by the Lazy on the first read of ViewModel. The page applies only while the pump configuration's
 * current control type equals Cascade. That type is read on each IsPageApplicable call, so a later
 * change of control type is reflected.
 */
using System;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class CascadePageDescriptor : IPageDescriptor
    {
        private readonly IPumpConfiguration _configuration;
        private readonly Lazy<CascadePageViewModel> _lazy;

        public CascadePageDescriptor(IPumpConfiguration configuration, Lazy<CascadePageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "Cascade";

        public int Index => 130;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return _configuration.CurrentPumpControlType == PumpControlType.Cascade;
        }
    }
}
