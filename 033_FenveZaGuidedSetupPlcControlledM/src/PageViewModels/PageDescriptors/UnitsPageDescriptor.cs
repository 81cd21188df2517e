/*
 * Describes the Units page with a lazily built view model. The page is applicable for speed-shaft,
 * position-shaft or electronic-gearbox control types.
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
    public class UnitsPageDescriptor : IPageDescriptor
    {
        private readonly IAxisConfiguration _configuration;
        private readonly Lazy<UnitsPageViewModel> _lazy;

        public UnitsPageDescriptor(IAxisConfiguration configuration, Lazy<UnitsPageViewModel> lazy)
        {
            _configuration = configuration;
            _lazy = lazy;
        }

        public string Identifier => "Units";
        /// <summary>
        /// 160 follows CyclicDataOutputs (150) and precedes Egb (170) among the Index values.
        /// </summary>
        public int Index => 160;
        public PageViewModelBase ViewModel => _lazy.Value;

        public bool IsPageApplicable()
        {
            // Uses the same three control types as the Rtmoe descriptor but has no PLC-type
            // condition, so CodesysEcat setups still get this page.
            var result = new[]
            {
                ControlType.SpeedShaftControl, ControlType.PositionShaftControl, ControlType.ElectronicGearBox
            }.Contains(_configuration.CurrentControlType);

            return result;
        }
    }
}
