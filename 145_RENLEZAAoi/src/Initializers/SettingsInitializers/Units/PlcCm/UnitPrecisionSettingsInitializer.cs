/*
 * Copies the selected system unit precision into the AppsMenu1PowerDownSaveInt1 parameter as an
 * integer, for every configuration.
 */
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Repositories;
using FenveZa.Parameters.Values;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.Units.PlcCm
{
    public class UnitPrecisionSettingsInitializer : ISettingsInitializer
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly ISystemUnitSetting _systemUnitSetting;

        public UnitPrecisionSettingsInitializer(ICachedParameterRepository cachedParameterRepository, ISystemUnitSetting systemUnitSetting)
        {
            _cachedParameterRepository = cachedParameterRepository;
            _systemUnitSetting = systemUnitSetting;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            var unitPrecision = _cachedParameterRepository.Parameter(UnitPrecisionField.AppsMenu1PowerDownSaveInt1);
            // The selected item is cast to int and wrapped in a new PValue; a missing parameter is
            // skipped.
            unitPrecision?.SetValue(new PValue((int)_systemUnitSetting.UnitPrecisionSelected.Item));

            // Success is returned whether or not a value was written.
            return InitializerResponse.Succeeded();
        }
    }
}
