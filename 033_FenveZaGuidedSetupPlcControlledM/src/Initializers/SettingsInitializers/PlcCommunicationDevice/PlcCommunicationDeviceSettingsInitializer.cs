/*
 * Applies PLC communication device parameter settings taken from a map supplied by the
 * parameter-map repository. The parameterless Apply takes the device from the primary option
 * module chosen in the selector service. The overload takes the device from the caller instead.
 * Both fetch the map anew on each call and return whatever DoStuff produces for that device and
 * map. Remove ignores its device and reports success. IsCurrentControlType filters full-map
 * entries down to the axis's current control type.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Helpers;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.PlcCommunicationDevice
{
    public sealed partial class PlcCommunicationDeviceSettingsInitializer : IOptionModuleSettingsInitializer
    {
        /// <summary>
        /// Injected dependencies, held for the life of the initializer.
        /// </summary>
        private readonly IConnectDevice _connectDevice;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ICachedParameterRepository _parameterRepository;
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly IParameterControlTypeHelper _parameterHelper;
        private readonly IParameterMapDataRepository _dataRepository;

        public PlcCommunicationDeviceSettingsInitializer(
            IConnectDevice connectDevice,
            IAxisConfiguration axisConfiguration,
            ICachedParameterRepository parameterRepository,
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            IParameterControlTypeHelper parameterHelper,
            IParameterMapDataRepository dataRepository)
        {
            _connectDevice = connectDevice;
            _axisConfiguration = axisConfiguration;
            _parameterRepository = parameterRepository;
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
        }
        /// <summary>
        /// Always applicable, so the caller never skips this initializer on applicability grounds.
        /// </summary>
        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            // If no module is selected, or its Slot or Device is null, the chain yields null, and
            // that null device is what gets passed on instead of an exception being thrown here.
            var plcCommunicationModule = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            // The map is requested again on every Apply, so changes in the repository between
            // calls are picked up.
            var parameterMap = _dataRepository.PlcCommunicationDeviceParameterSettingMap();

            return DoStuff(plcCommunicationModule, parameterMap);
        }

        /// <summary>
        /// Bypasses the selector service, letting the caller name the Ethernet device whose
        /// settings are applied.
        /// </summary>
        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            var parameterMap = _dataRepository.PlcCommunicationDeviceParameterSettingMap();
            return DoStuff(selectedEthernetDevice, parameterMap);
        }
        
        /// <summary>
        /// Writes nothing and always succeeds, whatever device is passed.
        /// </summary>
        public IInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// Compares against CurrentControlType when called, so filtering follows the control type
        /// at that moment.
        /// </summary>
        private bool IsCurrentControlType(IParameterSettingControlTypeFullMap x)
        {
            return x.ControlType == _axisConfiguration.CurrentControlType;
        }
    }
}
