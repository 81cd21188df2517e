/*
 * Describes the Homing page with a lazily built view model. The page is applicable for the
 * PositionShaftControl and ElectronicGearBox control types.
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
    public class HomingPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<HomingPageViewModel> _lazy;

        public HomingPageDescriptor(IAxisConfiguration configuration, Lazy<HomingPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "Homing";
        /// <summary>
        /// 190 is the highest Index here apart from Summary's int.MaxValue.
        /// </summary>
        public int Index => 190;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // A new two-element array is built on each call and searched with LINQ Contains.
            // SpeedShaftControl is not in it, so speed-only axes skip homing.
            return new[]
                   {
                       ControlType.PositionShaftControl, ControlType.ElectronicGearBox
                   }.Contains(_configuration.CurrentControlType);
        }
    }
}
