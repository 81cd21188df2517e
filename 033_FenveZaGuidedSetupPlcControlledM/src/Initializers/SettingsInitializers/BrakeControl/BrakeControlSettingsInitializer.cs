/*
 * Writes starting values to brake-related parameters in the cached parameter repository. Apply
 * writes 2 to the stop-mode parameter when the axis configuration reports an AMC-related control
 * type, and 1 otherwise. It then writes 0 to the ramp-mode select parameter. If either parameter
 * is absent, that write is skipped and the other still runs, and the method reports success in
 * every case.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.BrakeControl
{
    public class BrakeControlSettingsInitializer
        : Shared.Initializers.SettingsInitializers.ISettingsInitializer
    {
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public BrakeControlSettingsInitializer(
            IAxisConfiguration axisConfiguration,
            ICachedParameterRepository cachedParameterRepository)
        {
            _axisConfiguration = axisConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            var stopModeParameter =
                _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupViewStopAndRampField.StopMode);
            if (stopModeParameter != null)
            {
                var isAmcRelated = _axisConfiguration.IsAmcRelatedControlType;
                stopModeParameter.SetValue(isAmcRelated ? 2 : 1);
            }

            var brakeOnRampModeParameter =
                _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupViewStopAndRampField.RampModeSelect);

            brakeOnRampModeParameter?.SetValue(0);

            return InitializerResponse.Succeeded();
        }
    }
}
