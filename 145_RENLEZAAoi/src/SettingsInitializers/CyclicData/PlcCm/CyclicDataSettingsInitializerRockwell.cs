/*
 * Cyclic data settings step whose only difference from its base class is the map resource it
 * returns from Resources. Apply reads the routing parameter map from that resource; construction
 * and all behaviour are inherited.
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
    public sealed class CyclicDataSettingsInitializerRockwell : CyclicDataSettingsInitializerBase
    {
        public CyclicDataSettingsInitializerRockwell(IParameterModelFactory parameterModelFactory, 
            IAxisConfiguration configuration, 
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, ICachedParameterRepository parameterRepository, 
            IParameterHelper parameterHelper, IDataRepository dataRepository) : base(parameterModelFactory, configuration, primaryOptionModuleSelectorService, 
                parameterRepository, parameterHelper, dataRepository)
        {
        }

        /// <summary>
        /// Read on each Apply; a non-empty value enables the mapping step.
        /// </summary>
        protected override string ResourceFile => Resources.ControlTypeCyclicParameterPointerMapRockwell;
    }
}
