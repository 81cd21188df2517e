/*
 * Cyclic data settings step that inherits all behaviour and only names its own Resources entry as
 * the source of the routing parameter map used by Apply.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

namespace RENLEZA.Aoi.SettingsInitializers.CyclicData.PlcCm
{
    public sealed class CyclicDataSettingsInitializerSiemens : CyclicDataSettingsInitializerBase
    {
        public CyclicDataSettingsInitializerSiemens(IParameterModelFactory parameterModelFactory,
            IAxisConfiguration configuration,
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, ICachedParameterRepository parameterRepository,
            IParameterHelper parameterHelper, IDataRepository dataRepository) : base(parameterModelFactory, configuration,
            primaryOptionModuleSelectorService, parameterRepository, parameterHelper, dataRepository)
        {
        }

        /// <summary>
        /// Read on every Apply; if it were empty, the base class would skip the mapping and still
        /// succeed.
        /// </summary>
        protected override string ResourceFile => Resources.ControlTypeCyclicParameterPointerMapSiemens;
    }
}
