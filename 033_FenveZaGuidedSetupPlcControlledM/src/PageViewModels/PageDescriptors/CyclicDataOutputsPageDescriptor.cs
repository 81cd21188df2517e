/*
 * Describes the CyclicDataOutputs page, whose view model is built lazily on first use. The page is
 * applicable under the same PLC-type rule as the inputs page.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class CyclicDataOutputsPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<CyclicDataOutputsPageViewModel> _lazy;

        public CyclicDataOutputsPageDescriptor(IAxisConfiguration configuration, Lazy<CyclicDataOutputsPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "CyclicDataOutputs";
        /// <summary>
        /// 150 follows CyclicDataInputs (140) and precedes Units (160) among the Index values.
        /// </summary>
        public int Index => 150;
        public PageViewModelBase ViewModel => _lazy.Value;
        public bool IsPageApplicable()
        {
            // Only Rockwell or CodesysEip pass. For example, CodesysEcat returns false, just as it
            // does for the inputs descriptor.
            return _configuration.CurrentPlcType == PlcType.Rockwell || _configuration.CurrentPlcType == PlcType.CodesysEip;
        }
    }
}
