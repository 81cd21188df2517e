/*
 * Shared logic for settings steps that configure cyclic data on the selected Ethernet option
 * device. Apply resolves that device from the primary option module selector. For a non-empty
 * subclass resource name, it copies the routing parameter map for the current control type onto
 * the device. Remove resets to default every parameter named in the cyclic parameter map for the
 * current control type. Both fail with the cyclic-data error when no device is given.
 */
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Services.Contracts;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

namespace RENLEZA.Aoi.SettingsInitializers.CyclicData.PlcCm
{
    public abstract class CyclicDataSettingsInitializerBase : IOptionModuleSettingsInitializer
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IAxisConfiguration _configuration;
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly ICachedParameterRepository _parameterRepository;
        private readonly IParameterHelper _parameterHelper;
        private readonly IDataRepository _dataRepository;

        protected CyclicDataSettingsInitializerBase(IParameterModelFactory parameterModelFactory, 
            IAxisConfiguration configuration, 
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, ICachedParameterRepository parameterRepository, 
            IParameterHelper parameterHelper, IDataRepository dataRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _configuration = configuration;
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _parameterRepository = parameterRepository;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        public bool IsApplicable => true;
        
        public ISettingsInitializerResponse Apply()
        {
            // The null-conditional chain yields null when no primary module, slot or device is
            // selected, and the overload below turns that into a failure.
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return Apply(selectedEthernetDevice);
        }

        public ISettingsInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            if (selectedEthernetDevice == null)
                return SettingsInitializerResponse.Failed(Resources.ErrorCyclicData, null);

            var resourceFile = ResourceFile;
            // An empty resource name skips the mapping but still reports success.
            if (ResourceFile != string.Empty)
            {
                // Only map rows whose control type matches the configuration's current one are
                // passed on to the helper.
                var defaultControlTypeParameterSettingMap = _dataRepository.GetEthernetRoutingParameterMap(resourceFile).Where(
                        x => x.ControlType == _configuration.CurrentControlType).ToList();

                _parameterHelper.SetParameterSettingMap(defaultControlTypeParameterSettingMap,
                    selectedEthernetDevice.Parameter, _parameterRepository.Parameter, selectedEthernetDevice.Parameter);
            }

            return SettingsInitializerResponse.Succeeded();
        }

        public ISettingsInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            if (selectedEthernetDevice == null)
                return SettingsInitializerResponse.Failed(Resources.ErrorCyclicData, null);

            // Uses the general cyclic parameter map rather than the subclass resource, so Remove
            // does not depend on ResourceFile; names are ordered by MapNumber before models are
            // built.
            var defaultControlTypeCyclicParameterMap = _dataRepository.GetCyclicParameterMap().Where(
                x => x.ControlType == _configuration.CurrentControlType).ToList().OrderBy(x => x.MapNumber).Select(
                    x => x.ParameterName);

            // Models are built against the selected device's parameter lookup, so the resets below
            // act on that device.
            var parameterModels = _parameterModelFactory.Build(defaultControlTypeCyclicParameterMap, selectedEthernetDevice.Parameter);

            foreach (var parameterPointerModel in parameterModels)
            {
                _parameterHelper.ToDefault(parameterPointerModel);
            }

            return SettingsInitializerResponse.Succeeded();
        }
        
        /// <summary>
        /// Name of the resource holding the routing map that Apply reads; each subclass chooses it.
        /// </summary>
        protected abstract string ResourceFile { get; }
    }
}
