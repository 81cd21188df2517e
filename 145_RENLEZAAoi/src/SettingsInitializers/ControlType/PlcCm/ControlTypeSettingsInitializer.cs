/*
 * Writes the parameter values mapped to the current control type. Apply fetches the whole
 * control-type map from the data repository and keeps the entries whose ControlType equals the
 * axis configuration's current control type. It then passes those entries, with the cached
 * repository's lookup, to the parameter helper, which writes them. A null map skips the write, and
 * the result is success in every case.
 */
namespace RENLEZA.Aoi.SettingsInitializers.ControlType.PlcCm
{
    using System.Linq;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Repositories;

    public sealed class ControlTypeSettingsInitializer : ISettingsInitializer
    {
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IParameterHelper _parameterHelper;
        private readonly IDataRepository _dataRepository;

        public ControlTypeSettingsInitializer(IAxisConfiguration axisConfiguration, ICachedParameterRepository cachedParameterRepository, IParameterHelper parameterHelper, IDataRepository dataRepository)
        {
            _axisConfiguration = axisConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        public bool IsApplicable => true;

        public ISettingsInitializerResponse Apply()
        {
            var parameterMap = _dataRepository.GetControlTypeParameterValueMap();

            if (parameterMap != null)
            {
                // ToList runs the filter once. If nothing matches, an empty list is still handed
                // to the helper.
                var controlTypeValues =
                    parameterMap.Where(x => x.ControlType == _axisConfiguration.CurrentControlType).ToList();

                // The method group is passed as a lookup delegate, so the helper resolves each
                // entry's parameter from the cache.
                _parameterHelper.SetParametersValues(_cachedParameterRepository.Parameter, controlTypeValues);
            }

            return SettingsInitializerResponse.Succeeded();
        }
    }
}
