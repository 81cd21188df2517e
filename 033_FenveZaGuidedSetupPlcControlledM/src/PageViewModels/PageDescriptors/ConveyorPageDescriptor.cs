/*
 * Describes the Conveyor guided-setup page by a fixed identifier and index, with a view model
 * built lazily. The page is applicable only while the configured machine type is Conveyor.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class ConveyorPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        /// <summary>
        /// Lazy&lt;T&gt; creates the view model on the first read of ViewModel and returns that
        /// same instance afterwards.
        /// </summary>
        private readonly Lazy<ConveyorPageViewModel> _lazy;

        public ConveyorPageDescriptor(IAxisConfiguration configuration, Lazy<ConveyorPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "Conveyor";
        /// <summary>
        /// 110 lies between WormDrive (100) and HardLimits (120) among the descriptors' Index
        /// values.
        /// </summary>
        public int Index => 110;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // The configuration is read on each call, so applicability follows the machine type as
            // it changes.
            return _configuration.CurrentMachineType == MachineType.Conveyor;
        }
    }
}
