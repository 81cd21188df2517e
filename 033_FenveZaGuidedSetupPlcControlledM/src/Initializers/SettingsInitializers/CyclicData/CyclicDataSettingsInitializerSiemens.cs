/*
 * Cyclic-data initializer that differs from the shared base only in the resource string it
 * returns, Resources.ControlTypeCyclicParameterPointerMapSiemens. The constructor forwards every
 * dependency unchanged to the base, so Apply and Remove behave exactly as the base defines them.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Helpers;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.CyclicData
{
    public sealed class CyclicDataSettingsInitializerSiemens : CyclicDataSettingsInitializerBase
    {        
        public CyclicDataSettingsInitializerSiemens(IParameterModelFactory parameterModelFactory, IAxisConfiguration configuration, IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, ICachedParameterRepository parameterRepository, IParameterControlTypeHelper parameterHelper, IControlTypeMapDataRepository dataRepository) : base(parameterModelFactory, configuration, primaryOptionModuleSelectorService, parameterRepository, parameterHelper, dataRepository)
        {
        }

        /// <summary>
        /// Read from the generated Resources class each time the property is accessed.
        /// </summary>
        protected override string ResourceFile => Resources.ControlTypeCyclicParameterPointerMapSiemens;    
    }
}
