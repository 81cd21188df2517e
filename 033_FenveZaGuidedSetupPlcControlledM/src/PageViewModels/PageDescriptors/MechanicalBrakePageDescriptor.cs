/*
 * Describes the MechanicalBrake page, which is applicable in every setup. Its view model is
 * created lazily on first read.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class MechanicalBrakePageDescriptor : IPageDescriptor
    {
        private readonly Lazy<MechanicalBrakePageViewModel> _lazy;

        public MechanicalBrakePageDescriptor(Lazy<MechanicalBrakePageViewModel> lazy)
        {
            _lazy = lazy;
        }

        public string Identifier => "MechanicalBrake";
        /// <summary>
        /// 130 sits between HardLimits (120) and CyclicDataInputs (140) among the Index values.
        /// </summary>
        public int Index => 130;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // No condition is checked, so this page is never excluded.
            return true;
        }
    }
}
