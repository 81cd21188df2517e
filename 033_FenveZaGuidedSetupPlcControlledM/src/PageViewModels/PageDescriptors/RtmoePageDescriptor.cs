/*
 * Describes the Rtmoe page with a lazily built view model. The page is applicable for three
 * control types, as long as the PLC type is not CodesysEcat.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;
using System.Linq;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class RtmoePageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<RtmoePageViewModel> _lazy;

        public RtmoePageDescriptor(IAxisConfiguration configuration, Lazy<RtmoePageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "Rtmoe";
        /// <summary>
        /// 180 sits between Egb (170) and Homing (190) among the Index values.
        /// </summary>
        public int Index => 180;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Both tests must hold. For example, SpeedShaftControl with Rockwell returns true,
            // while SpeedShaftControl with CodesysEcat returns false.
            return new[]
                   {
                       ControlType.SpeedShaftControl, ControlType.PositionShaftControl, ControlType.ElectronicGearBox
                   }.Contains(_configuration.CurrentControlType)
                   && _configuration.CurrentPlcType != PlcType.CodesysEcat;
        }
    }
}
