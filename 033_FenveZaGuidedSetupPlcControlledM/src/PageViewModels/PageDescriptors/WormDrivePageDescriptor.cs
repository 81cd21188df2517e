/*
 * Describes the WormDrive page with a lazily created view model. The page is applicable only when
 * the configured machine type is WormDrive.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class WormDrivePageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<WormDrivePageViewModel> _lazy;

        public WormDrivePageDescriptor(IAxisConfiguration configuration, Lazy<WormDrivePageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "WormDrive";
        /// <summary>
        /// 100 sits between RackAndPinion (90) and Conveyor (110) among the Index values.
        /// </summary>
        public int Index => 100;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Evaluated on each call against the current configuration, so a change of machine
            // type changes the result.
            return _configuration.CurrentMachineType == MachineType.WormDrive;
        }
    }
}
