/*
 * Sets the brake stop mode and ramp mode parameters during settings initialization, for every
 * device, because IsApplicable is always true. Stop mode becomes 2 when the axis configuration
 * reports an AMC-related control type and 1 otherwise, and ramp mode select becomes 0. Each
 * parameter is written only when the cached repository returns it, and Apply reports success
 * either way.
 */
namespace RENLEZA.Aoi.SettingsInitializers.BrakeControl.PlcCm
{
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Enums.PlcCm;
    using RENLEZA.Aoi.Fields.PlcCm;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.StaticWrappers;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.Parameters;

    public class BrakeControlSettingsInitializer : ISettingsInitializer
    {
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public BrakeControlSettingsInitializer(IAxisConfiguration axisConfiguration, ICachedParameterRepository cachedParameterRepository)
        {
            _axisConfiguration = axisConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        public bool IsApplicable => true;

        public ISettingsInitializerResponse Apply()
        {
            var stopModeParameter =
                _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupViewStopAndRampField.StopMode);

            if (stopModeParameter != null)
            {
                var isControlTypeAmc = _axisConfiguration.IsAmcRelatedControlType;
                // For example, IsAmcRelatedControlType true gives 2, which is written as 2m after
                // the decimal cast.
                var stopMode = isControlTypeAmc ? 2 : 1;
                stopModeParameter.SetValue((decimal)stopMode);
            }

            var rampModeSelectParameter =
                _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupViewStopAndRampField.RampModeSelect);

            // Written even when the stop mode parameter was missing; the two lookups do not depend
            // on each other.
            rampModeSelectParameter?.SetValue(0m);

            return SettingsInitializerResponse.Succeeded();
        }
    }
}
