/*
 * Copies the selected unit precision from the system unit settings into one drive parameter as an
 * integer. The initializer always applies and always reports success.
 */
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Settings;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.Units
{
    public class UnitPrecisionSettingsInitializer : ISettingsInitializer
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly ISystemUnitSetting _systemUnitSetting;

        public UnitPrecisionSettingsInitializer (
            ICachedParameterRepository cachedParameterRepository,
            ISystemUnitSetting systemUnitSetting)
        {
            _cachedParameterRepository = cachedParameterRepository;
            _systemUnitSetting = systemUnitSetting;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            // The (int) cast stores the numeric value of UnitPrecisionSelected.Item. The
            // null-conditional skips the write when the repository has no such parameter.
            _cachedParameterRepository.Parameter(UnitPrecisionField.AppsMenu1PowerDownSaveInt1)?.SetValue(new PValue((int)_systemUnitSetting.UnitPrecisionSelected.Item));

            return (InitializerResponse.Succeeded());
        }
    }
}
