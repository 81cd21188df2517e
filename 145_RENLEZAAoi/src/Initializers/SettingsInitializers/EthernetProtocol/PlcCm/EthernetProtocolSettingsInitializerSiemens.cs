namespace RENLEZA.Aoi.Initializers.SettingsInitializers.EthernetProtocol.PlcCm
{
    using System;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
    using RENLEZA.Aoi.StaticWrappers;
    using FenveZa.Connect.Extensions;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    /// <summary>
    ///    Initializes the setting of the "Protocol Mode Select" parameter.
    /// </summary>
    public sealed class EthernetProtocolSettingsInitializerSiemens : EthernetProtocolSettingsInitializerBase
    {
        #region >---------------- Constructors
        
        /// <summary>
        ///    Initializes a new instance of the <see cref="EthernetProtocolSettingsInitializerSiemens"/> class.
        /// </summary>
        /// <param name="primaryOptionModuleSelectorService"></param>
        /// <param name="connectDevice"></param>
        /// <param name="productsWrapper"></param>
        /// <param name="parameterHelper"></param>
        public EthernetProtocolSettingsInitializerSiemens(
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            IConnectDevice connectDevice,
            IProductsWrapper productsWrapper,
            IParameterHelper parameterHelper) : base(
            primaryOptionModuleSelectorService,
            connectDevice,
            productsWrapper,
            parameterHelper)
        {
        }

        #endregion

        #region >---------------- Base class overrides

        /// <inheritdoc />
        protected override Action<IParameter> SetParameterValue => SetParameterValueFunc;

        #endregion

        #region >---------------- Private members

        /// <summary>
        ///    Sets "Protocol Mode Select" parameter to value 2. 
        /// </summary>
        /// <param name="interfaceParameter">
        ///    Instance of <see cref="IParameter" /> where the value has to be set.
        /// </param>
        private void SetParameterValueFunc(IParameter interfaceParameter)
        {
            // The Siemens variant writes 2 to "Protocol Mode Select", unlike the Rockwell
            // variant's 1.
            interfaceParameter.SetValue((PValue) 2m);
        }

        #endregion
    }
}
