/*
 * Turns PID 1 on when the pump's control type is MultiLeader or Cascade. IsApplicable reports
 * whether the current control type is one of those two, and Apply writes 1 into the cached
 * Pid1Enable parameter. The parameter is looked up by the enum member's string name. Apply reports
 * success without checking IsApplicable itself, so the gate depends on the caller reading
 * IsApplicable first.
 */
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Initializers.SettingsInitializers.PidSetup
{
    public sealed class PidSetupSettingsInitializer : ISettingsInitializer
    {
        private readonly IPumpConfiguration _configuration;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public PidSetupSettingsInitializer(
            IPumpConfiguration configuration,
            ICachedParameterRepository cachedParameterRepository)
        {
            _configuration = configuration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        /// <summary>
        /// Re-reads the configuration on every access, so the answer follows any later change to
        /// CurrentPumpControlType; any other control type, for example open loop, gives false.
        /// </summary>
        public bool IsApplicable =>
            Equals(_configuration.CurrentPumpControlType, PumpControlType.MultiLeader)
            || Equals(_configuration.CurrentPumpControlType, PumpControlType.Cascade);

        public IInitializerResponse Apply()
        {
            _cachedParameterRepository.Parameter(PidEnableField.Pid1Enable.ToString()).SetValue(1);

            // Success is returned whatever the repository did with the write, so a missing
            // Pid1Enable parameter is not reported here.
            return InitializerResponse.Succeeded();
        }
    }
}
