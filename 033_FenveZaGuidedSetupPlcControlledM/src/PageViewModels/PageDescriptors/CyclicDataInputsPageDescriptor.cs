/*
 * Describes the CyclicDataInputs page, whose view model is built lazily and reused. The page is
 * applicable only for the Rockwell and CodesysEip PLC types.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class CyclicDataInputsPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<CyclicDataInputsPageViewModel> _lazy;

        public CyclicDataInputsPageDescriptor(IAxisConfiguration configuration, Lazy<CyclicDataInputsPageViewModel> lazy )
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "CyclicDataInputs";
        /// <summary>
        /// 140 lies between MechanicalBrake (130) and CyclicDataOutputs (150) among the Index
        /// values.
        /// </summary>
        public int Index => 140;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Any other PLC type, CodesysEcat included, makes the page inapplicable. Because the
            // condition is identical to the CyclicDataOutputs descriptor's, the two pages always
            // apply together.
            return _configuration.CurrentPlcType == PlcType.Rockwell || _configuration.CurrentPlcType == PlcType.CodesysEip;
        }
    }
}
