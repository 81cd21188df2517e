/*
 * Sets or resets the protocol-mode select parameter on the Ethernet option module chosen for the
 * drive. Apply uses either the primary option module's device or a device passed in. Remove uses a
 * caller-supplied device and restores the parameter's default instead of running the subclass
 * action. All three routes share DoStuff, which returns success without acting when the drive's
 * classifier is not in the supported list, fails when the device is null or lacks the parameter,
 * and otherwise applies the given action once.
 */
using System;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.StaticWrappers;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.Parameters;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.EthernetProtocol
{
    public abstract class EthernetProtocolSettingsInitializerBase : Shared.Initializers.SettingsInitializers.IOptionModuleSettingsInitializer
    {
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;
        private readonly IConnectDevice _connectDevice;
        private readonly IProductsWrapper _productsWrapper;
        private readonly IParameterHelper _parameterHelper;

        protected EthernetProtocolSettingsInitializerBase(
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            IConnectDevice connectDevice,
            IProductsWrapper productsWrapper,
            IParameterHelper parameterHelper)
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
                // The array is rebuilt on each read, and the ids are compared against the drive's
                // own classifier, not against the option module's.
                var supportedProductIds = new[]
                {
                    5,
                    1,
                    2,
                    3,
                    31,
                    32,
                    17,
                    16
                };

                return _productsWrapper.IsOneOf(_connectDevice.Classifier, supportedProductIds);
            }
        }

        /// <summary>
        /// Supplied by subclasses; it receives the protocol-mode parameter and decides what value
        /// to write.
        /// </summary>
        protected abstract Action<IParameter> SetParameterValue { get; }
        
        public IInitializerResponse Apply()
        {
            var selectedEthernetDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        public IInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, interfaceParameter =>
                                                   {
                                                       _parameterHelper.ToDefault(interfaceParameter);
                                                   });
        }

        private IInitializerResponse DoStuff(IConnectDevice selectedEthernetDevice, Action<IParameter> setParameterValueFunc)
        {
            // Unsupported drives return success rather than failure, so callers see the same
            // result for a skip and a write.
            if (!IsApplicable)
            {
                return InitializerResponse.Succeeded();
            }

            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed($"{Resources.ErrorCyclicData}");
            }

            var protocolModeParameter =
                selectedEthernetDevice.Parameter(PlcCommunicationsProtocolModeField.ProtocolModeSelect.ToString());

            // The parameter is looked up on the option module device by the enum member's name,
            // and the failure text names that member.
            if (protocolModeParameter == null)
            {
                return InitializerResponse.Failed($"Required parameter \"{PlcCommunicationsProtocolModeField.ProtocolModeSelect.ToString()}\" not found");
            }

            setParameterValueFunc(protocolModeParameter);
            return InitializerResponse.Succeeded();
        }        
    }
}
