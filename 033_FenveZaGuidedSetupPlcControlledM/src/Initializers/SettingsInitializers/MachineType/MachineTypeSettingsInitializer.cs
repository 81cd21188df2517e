/*
 * Clears two flags on shared services based on the axis configuration, then reports success. The
 * feedback service's IsLinear is set to false for rotary machines or control types that are not
 * AMC-related. The units service's RotaryRolloverRequired is set to false for linear machines or
 * control types that are not position-capable. Both flags are only ever cleared, never set to
 * true, so a true value left by earlier code survives when its condition is not met.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Services;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.MachineType
{
    public class MachineTypeSettingsInitializer : ISettingsInitializer
    {
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IFeedbackService _feedbackService;
        private readonly IUnitsService _unitsService;

        public MachineTypeSettingsInitializer(IAxisConfiguration axisConfiguration, IFeedbackService feedbackService, IUnitsService unitsService)
        {
            _axisConfiguration = axisConfiguration;
            _feedbackService = feedbackService;
            _unitsService = unitsService;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            var isRotaryMachine = _axisConfiguration.IsRotaryMachineType;
            var amcRelatedControlType = _axisConfiguration.IsAmcRelatedControlType;

            // Example: a rotary machine with an AMC-related control type clears IsLinear. A
            // non-rotary machine with an AMC-related control type leaves IsLinear unchanged.
            if (isRotaryMachine || !(amcRelatedControlType))
            {
                _feedbackService.IsLinear = false;
            }

            var isLinearMachine = _axisConfiguration.IsLinearMachineType;
            var positionCapableControlType = _axisConfiguration.IsPositionCapableControlType;

            // Example: a non-linear machine with a position-capable control type keeps
            // RotaryRolloverRequired as it was. A linear machine clears it whatever the control
            // type.
            if (isLinearMachine || !(positionCapableControlType))
            {
                _unitsService.RotaryRolloverRequired = false;
            }

            // No path returns failure, since neither branch can decline.
            return InitializerResponse.Succeeded();
        }
    }
}
