/*
 * Describes the flow-compensation page, with identifier "FlowCompensation" and index 110, whose
 * view model is created lazily on first access. It applies only when the connected device's
 * version value is at least the fixed threshold in FlowCompensationCheck. The device version is
 * read on every call to IsPageApplicable rather than once at construction.
 */
using System;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors
{
    public class FlowCompensationPageDescriptor : IPageDescriptor
    {
        private readonly IConnectDevice _connectDevice;
        private readonly Lazy<FlowCompensationPageViewModel> _lazy;

        public FlowCompensationPageDescriptor(IConnectDevice connectDevice, Lazy<FlowCompensationPageViewModel> lazy)
        {
            _connectDevice = connectDevice;
            _lazy = lazy;
        }

        public string Identifier => "FlowCompensation";

        public int Index => 110;

        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            return FlowCompensationCheck();
        }

        private bool FlowCompensationCheck()
        {
            return _connectDevice.Version.Value >= 37000101;
        }
    }   
}
