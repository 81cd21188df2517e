/*
 * Prepares option-module parameter settings for the PLC communication device. Both Apply overloads
 * fetch the category map from the data repository and pass it, together with a device, to DoStuff,
 * which produces the response. The parameterless Apply takes the device from the currently
 * selected primary option module, while the other overload lets the caller supply it. Remove
 * reports success and does nothing else.
 */
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.DataModel.ParameterSetting;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using FenveZa.Connect.Extensions;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.PlcCommunicationDevice.PlcCm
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
            IDataRepository dataRepository
        )
        {
            _connectDevice = connectDevice;
            _axisConfiguration = axisConfiguration;
            _parameterRepository = parameterRepository;
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }

        /// <summary>
        /// Reports the initializer as applicable in every case.
        /// </summary>
        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            // Null-conditional access yields a null device when no primary module is selected or
            // it has no slot, and that null is passed on to DoStuff unchanged.
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            var categoryMap = _dataRepository.PlcCommunicationDeviceParameterSettingMap();
            return DoStuff(selectedEthernetDevice, categoryMap);
        }

        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            var categoryMap = _dataRepository.PlcCommunicationDeviceParameterSettingMap();
            return DoStuff(selectedEthernetDevice, categoryMap);
        }

        /// <summary>
        /// Returns success without touching the device, the repositories or any field.
        /// </summary>
        public IInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// Predicate that matches an entry only when its ControlType equals the axis
        /// configuration's current control type. That value is read again on each call.
        /// </summary>
        private bool pc(IParameterSettingControlTypeFullMap x) => x.ControlType == _axisConfiguration.CurrentControlType;
    }
}
