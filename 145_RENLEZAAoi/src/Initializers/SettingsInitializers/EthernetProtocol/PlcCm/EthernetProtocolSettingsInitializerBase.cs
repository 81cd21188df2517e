namespace RENLEZA.Aoi.Initializers.SettingsInitializers.EthernetProtocol.PlcCm
{
    using System;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
    using RENLEZA.Aoi.StaticWrappers;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using Fields.PlcCm;

    /// <summary>
    ///    Initializes the setting of the "Protocol Mode Select" parameter.
    /// </summary>
    public abstract class EthernetProtocolSettingsInitializerBase : IOptionModuleSettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///    Instance of the <see cref="IPrimaryOptionModuleSelectorService" /> interface.
        /// </summary>
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;

        /// <summary>
        ///    Instance of the <see cref="IConnectDevice" /> interface.
        /// </summary>
        private readonly IConnectDevice _connectDevice;

        /// <summary>
        ///    Instance of the <see cref="IProductsWrapper" /> interface.
        /// </summary>
        private readonly IProductsWrapper _productsWrapper;

        /// <summary>
        ///    Instance of the <see cref="IParameterHelper" /> interface.
        /// </summary>
        private readonly IParameterHelper _parameterHelper;

        #endregion

        #region >---------------- Base class overrides

        /// <summary>
        ///    Gets the function to set the value to "Protocol"
        /// </summary>
        protected abstract Action<IParameter> SetParameterValue { get; }

        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the
        ///    <see cref="EthernetProtocolSettingsInitializerBase" /> class.
        /// </summary>
        /// <param name="primaryOptionModuleSelectorService">
        ///    Instance of the <see cref="IPrimaryOptionModuleSelectorService" /> interface.
        /// </param>
        /// <param name="connectDevice">
        ///    Instance of the <see cref="IConnectDevice" /> interface.
        /// </param>
        /// <param name="productsWrapper">
        ///    Instance of the <see cref="IProductsWrapper" /> interface.
        /// </param>
        /// <param name="parameterHelper">
        ///    Instance of the <see cref="IParameterHelper" /> interface.
        /// </param>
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

        #endregion

        #region >---------------- ISettingsInitializer

        /// <inheritdoc />
        /// <summary>
        ///    Gets a flag indicating whether the initializer is applicable for the configuration of the AOI.
        /// </summary>
        public bool IsApplicable
        {
            get
            {
                // Applicability depends only on the drive's classifier being in this fixed list; a
                // product missing from the list gets no protocol setting and Apply reports success
                // without touching the module.
                int[] productsFamily = {5, 1, 2, 3, 31, 32, 17, 16};
                return _productsWrapper.IsOneOf(_connectDevice.Classifier, productsFamily);
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///    Applies the configuration settings for the main controller.
        /// </summary>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply()
        {
            // Both null-conditionals let a missing selected module, slot or device fall through as
            // null, which the shared routine turns into a failure response.
            var ethernetCommunicationsTypeDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return DoStuff(ethernetCommunicationsTypeDevice, SetParameterValue);
        }

        /// <inheritdoc />
        /// <summary>
        ///    Applies the configuration settings for the specified ethernet device.
        /// </summary>
        /// <param name="selectedEthernetDevice">
        ///    Ethernet device to which the configuration settings need to be applied.
        /// </param>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            return DoStuff(selectedEthernetDevice, SetParameterValue);
        }

        /// <inheritdoc />
        /// <summary>
        ///    Removes the configuration settings from the specified ethernet device.
        /// </summary>
        /// <param name="selectedEthernetDevice">
        ///    Ethernet device from which the configuration settings need to be removed.
        /// </param>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Remove(IConnectDevice selectedEthernetDevice)
        {
            // Remove shares the same checks as Apply but restores the parameter's default instead
            // of writing the vendor value.
            return DoStuff(selectedEthernetDevice, interfaceParameter => _parameterHelper.ToDefault(interfaceParameter));
        }

        #endregion

        /// <summary>
        ///    Sets the corresponding value for the
        ///    <see cref="PlcCommunicationsProtocolModeField.ProtocolModeSelect" /> parameter based on the specified
        ///    <paramref name="setParameterValueFunc" />.
        /// </summary>
        /// <param name="selectedEthernetDevice">
        ///    Instance of <see cref="IConnectDevice" /> for the selected ethernet module.
        /// </param>
        /// <param name="setParameterValueFunc">
        ///    Function to set the corresponding value for the "Protocol Mode Select" parameter.
        /// </param>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        private IInitializerResponse DoStuff(IConnectDevice selectedEthernetDevice, Action<IParameter> setParameterValueFunc)
        {
            // The applicability check comes before the null-device check, so an inapplicable
            // product succeeds even when no Ethernet device is selected.
            if (!IsApplicable)
            {
                return InitializerResponse.Succeeded();
            }

            if (selectedEthernetDevice == null)
            {
                // A missing device reports the cyclic-data error text, the same message the cyclic
                // data initializers use.
                return InitializerResponse.Failed(Resources.ErrorCyclicData);
            }

            var protocolModeParameter = selectedEthernetDevice
                .Parameter(PlcCommunicationsProtocolModeField.ProtocolModeSelect.ToString());
            // The parameter is looked up by the enum name as a string; if the module does not
            // expose it, the response fails with that name instead of throwing.
            if (protocolModeParameter == null)
            {
                return InitializerResponse.Failed("Required parameter \"" +
                                                  PlcCommunicationsProtocolModeField.ProtocolModeSelect +
                                                  "\" not found");
            }

            setParameterValueFunc.Invoke(protocolModeParameter);
            return InitializerResponse.Succeeded();
        }
    }
}
