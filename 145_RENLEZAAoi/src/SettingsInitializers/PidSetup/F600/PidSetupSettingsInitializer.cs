/*
 * Turns on PID 1 by setting its enable parameter to 1 when the pump control type is multi-leader
 * or cascade. Apply does not check IsApplicable again. The cached repository must hold the
 * Pid1Enable parameter, because the lookup result is used without a null check.
 */
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Fields.F600.PidSetup;
using RENLEZA.Aoi.Repositories;

namespace RENLEZA.Aoi.SettingsInitializers.PidSetup.F600
{
    public sealed class PidSetupSettingsInitializer : ISettingsInitializer
    {
        private readonly IPumpConfiguration _configuration;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public PidSetupSettingsInitializer(IPumpConfiguration configuration, ICachedParameterRepository cachedParameterRepository)
        {
            _configuration = configuration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        public bool IsApplicable => _configuration.CurrentPumpControlType.Equals(PumpControlType.MultiLeader) ||
                                    _configuration.CurrentPumpControlType.Equals(PumpControlType.Cascade);

        public ISettingsInitializerResponse Apply()
        {
            // The repository is keyed here by the enum member's name as a string.
            _cachedParameterRepository.Parameter(
                    PidEnableField.Pid1Enable.ToString())
                .SetValue(1m);

            return SettingsInitializerResponse.Succeeded();
        }
    }
}
