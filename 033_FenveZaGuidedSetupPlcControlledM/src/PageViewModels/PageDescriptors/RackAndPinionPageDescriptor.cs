/*
 * Describes the RackAndPinion page with a lazily created view model. The page is applicable only
 * when the configured machine type is RackAndPinion.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class RackAndPinionPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<RackAndPinionPageViewModel> _lazy;

        public RackAndPinionPageDescriptor(IAxisConfiguration configuration, Lazy<RackAndPinionPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "RackAndPinion";
        /// <summary>
        /// 90 is the lowest Index among these descriptors, below WormDrive (100) and Conveyor
        /// (110).
        /// </summary>
        public int Index => 90;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Only one machine-type page applies at a time, since each compares CurrentMachineType
            // against a single different value.
            return _configuration.CurrentMachineType == MachineType.RackAndPinion;
        }
    }
}
