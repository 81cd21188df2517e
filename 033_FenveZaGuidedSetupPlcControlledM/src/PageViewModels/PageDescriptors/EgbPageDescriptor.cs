/*
 * Describes the Egb page with a lazily built view model. The page is applicable only when the
 * axis's current control type is ElectronicGearBox.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using System;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.PageDescriptors
{
    public class EgbPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<EgbPageViewModel> _lazy;

        public EgbPageDescriptor(IAxisConfiguration configuration, Lazy<EgbPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "Egb";
        /// <summary>
        /// 170 sits between Units (160) and Rtmoe (180) among the Index values.
        /// </summary>
        public int Index => 170;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // SpeedShaftControl and PositionShaftControl both return false here, even though the
            // Homing and Units pages accept them.
            return _configuration.CurrentControlType == ControlType.ElectronicGearBox;
        }
    }
}
