/*
 * A settings step, always applicable, that turns off linear feedback and rotary rollover depending
 * on the axis configuration's machine type and control type.
 */
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Services;
using RENLEZA.Aoi.Services.FeedbackService;

namespace RENLEZA.Aoi.SettingsInitializers.MachineType.PlcCm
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

        public ISettingsInitializerResponse Apply()
        {
            // Assigns only false: a rotary machine or a control type not related to AMC clears
            // IsLinear, and otherwise the value is left as it is.
            if (_axisConfiguration.IsRotaryMachineType || !_axisConfiguration.IsAmcRelatedControlType)
                _feedbackService.IsLinear = false;
            
            // Likewise, a linear machine or a control type that is not position capable clears
            // RotaryRolloverRequired.
            if (_axisConfiguration.IsLinearMachineType || !_axisConfiguration.IsPositionCapableControlType)
                _unitsService.RotaryRolloverRequired = false;

            return SettingsInitializerResponse.Succeeded();
        }
    }
}
