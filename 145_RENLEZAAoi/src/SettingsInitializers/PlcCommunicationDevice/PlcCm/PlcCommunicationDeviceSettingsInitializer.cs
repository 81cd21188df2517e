/*
 * A settings step for the PLC communication device on the selected Ethernet option device. Both
 * Apply overloads fetch the data repository's PLC communication device parameter setting map and
 * pass it, with the device, to DoStuff. Apply() first resolves the device from the primary option
 * module selector. Remove changes nothing and reports success.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

namespace RENLEZA.Aoi.SettingsInitializers.PlcCommunicationDevice.PlcCm
{
    public sealed partial class PlcCommunicationDeviceSettingsInitializer : IOptionModuleSettingsInitializer
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ICachedParameterRepository _parameterRepository;
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly IParameterHelper _parameterHelper;
        private readonly IDataRepository _dataRepository;

        public PlcCommunicationDeviceSettingsInitializer(IConnectDevice connectDevice, 
            IAxisConfiguration axisConfiguration, 
            ICachedParameterRepository parameterRepository, 
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            IParameterHelper parameterHelper, 
            IDataRepository dataRepository)
        {
            _connectDevice = connectDevice;
            _axisConfiguration = axisConfiguration;
            _parameterRepository = parameterRepository;
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        public bool IsApplicable => true;

        public ISettingsInitializerResponse Apply()
        {
            // Yields null when no primary module, slot or device is selected, and DoStuff then
            // receives null.
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            // The map is fetched again on every call rather than cached.
            return DoStuff(selectedEthernetDevice, _dataRepository.PlcCommunicationDeviceParameterSettingMap());
        }

        public ISettingsInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, _dataRepository.PlcCommunicationDeviceParameterSettingMap());
        }

        public ISettingsInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            // Nothing is reset when the module is removed.
            return SettingsInitializerResponse.Succeeded();
        }

        /// <summary>
        /// True when a map row's control type equals the axis configuration's current control type.
        /// </summary>
        private bool IsCurrentControlType(IParameterSettingControlTypeFullMap x)
        {
            return x.ControlType == _axisConfiguration.CurrentControlType;
        }
    }
}
