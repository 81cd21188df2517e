/*
 * Base for cyclic-data initializers tied to the Ethernet option module chosen as primary. Apply
 * reads the device in the selected primary module's slot, where any link in the chain may be null,
 * and passes it to the Apply overload that takes a device. Remove resets that device's cyclic
 * parameters for the current control type to their defaults. Subclasses differ only in the
 * ResourceFile string they supply.
 */
using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel;
using FenveZa.GuidedSetup.PlcControlledMotion.Helpers;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.CyclicData
{
    public abstract partial class CyclicDataSettingsInitializerBase : Shared.Initializers.SettingsInitializers.IOptionModuleSettingsInitializer
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IAxisConfiguration _configuration;
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly ICachedParameterRepository _parameterRepository;
        private readonly IParameterControlTypeHelper _parameterHelper;
        private readonly IControlTypeMapDataRepository _dataRepository;

        protected CyclicDataSettingsInitializerBase(
            IParameterModelFactory parameterModelFactory,
            IAxisConfiguration configuration,
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            ICachedParameterRepository parameterRepository,
            IParameterControlTypeHelper parameterHelper,
            IControlTypeMapDataRepository dataRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _configuration = configuration;
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _parameterRepository = parameterRepository;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        /// <summary>
        /// Each sealed subclass returns a different string from Resources here.
        /// </summary>
        protected abstract string ResourceFile { get; }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return Apply(selectedEthernetDevice);
        }

        public IInitializerResponse Remove(FenveZa.Connect.Extensions.IConnectDevice selectedEthernetDevice)
        {
            // A null device ends Remove before any lookup and returns the cyclic-data error
            // message.
            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed($"{Resources.ErrorCyclicData}");
            }

            // Keeps map rows for the active control type, sorts them by MapNumber and keeps only
            // the names. For example, rows with map numbers 3, 1 and 2 yield names in the order 1,
            // 2, 3. The query is lazy and runs when Build enumerates it.
            var parameters = _dataRepository.GetCyclicParameterMap()
                                            .Where(x => x.ControlType == _configuration.CurrentControlType)
                                            .OrderBy(x => x.MapNumber)
                                            .Select(x => x.ParameterName);
            
            // Parameter models are built against the selected device's parameters, not the cached
            // repository, and each one is reset to its default. If no rows match, nothing is
            // reset, yet the method still succeeds.
            foreach (var parameter in _parameterModelFactory.Build(parameters, selectedEthernetDevice.Parameter))
            {
                _parameterHelper.ToDefault(parameter);
            }
            
            return InitializerResponse.Succeeded();
        }
    }
}
