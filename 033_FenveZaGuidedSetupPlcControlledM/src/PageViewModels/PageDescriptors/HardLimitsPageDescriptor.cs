/*
 * Describes the HardLimits page, which needs no configuration and is applicable in every setup.
 * Its view model is created on first access.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class HardLimitsPageDescriptor : IPageDescriptor
    {
        private readonly Lazy<HardLimitsPageViewModel> _lazy;

        public HardLimitsPageDescriptor(Lazy<HardLimitsPageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "HardLimits";
        /// <summary>
        /// 120 follows Conveyor (110) and precedes MechanicalBrake (130) among the Index values.
        /// </summary>
        public int Index => 120;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Unconditional, so machine, control and PLC types never hide this page.
            return true;
        }
    }
}
