/*
 * Shared logic for settings steps that set the protocol mode select parameter on the selected
 * Ethernet option device. Apply writes the subclass's value and Remove resets the parameter to
 * default. Both run through one routine that checks applicability first, then the device, then
 * whether the parameter exists.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.SettingsInitializers.EthernetProtocol.PlcCm
{
    public abstract class EthernetProtocolSettingsInitializerBase : IOptionModuleSettingsInitializer
    {
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly IConnectDevice _connectDevice;
        private readonly IProductsWrapper _productsWrapper;
        private readonly IParameterHelper _parameterHelper;

        protected EthernetProtocolSettingsInitializerBase(IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService, 
            IConnectDevice connectDevice, IProductsWrapper productsWrapper, IParameterHelper parameterHelper)
        {
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _connectDevice = connectDevice;
            _productsWrapper = productsWrapper;
            _parameterHelper = parameterHelper;
        }

        public bool IsApplicable
        {
            get
            {
                // Fixed product ids; the connected device's classifier must be one of them for the
                // step to run.
                var superNtmProductIds = new[] { 5, 1, 2, 3, 31, 32, 17, 16 };

                // Checks the injected device rather than the selected Ethernet device, and the
                // array is rebuilt on each read.
                return _productsWrapper.IsOneOf(_connectDevice.Classifier, superNtmProductIds);
            }
        }
        public ISettingsInitializerResponse Apply()
        {
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        public ISettingsInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        public ISettingsInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, x => _parameterHelper.ToDefault(x));
        }

        private ISettingsInitializerResponse DoStuff(IConnectDevice selectedEthernetDevice, System.Action<IParameter> setParameterValueFunc)
        {
            // When the step is not applicable it reports success without inspecting the device, so
            // a null device does not fail here.
            if (!IsApplicable)
                return SettingsInitializerResponse.Succeeded();

            if (selectedEthernetDevice == null)
                return SettingsInitializerResponse.Failed(Resources.ErrorCyclicData, null);

            // The parameter is looked up by the enum member's name.
            var parameter = selectedEthernetDevice.Parameter(PlcCommunicationsProtocolModeField.ProtocolModeSelect.ToString());

            // A missing parameter fails with a message that names it, e.g. Required parameter
            // "ProtocolModeSelect" not found.
            if (parameter == null)
                return
                    SettingsInitializerResponse.Failed(
                        string.Concat("Required parameter \"", PlcCommunicationsProtocolModeField.ProtocolModeSelect.ToString(), "\" not found"), null);

            setParameterValueFunc(parameter);
            return SettingsInitializerResponse.Succeeded();
        }
        
        /// <summary>
        /// Writer used by both Apply overloads; subclasses supply the value.
        /// </summary>
        protected abstract System.Action<IParameter> SetParameterValue { get; }
    }
}
