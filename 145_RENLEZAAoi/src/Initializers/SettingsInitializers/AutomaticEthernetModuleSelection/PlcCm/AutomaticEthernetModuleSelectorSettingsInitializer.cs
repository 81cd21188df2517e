namespace RENLEZA.Aoi.Initializers.SettingsInitializers.AutomaticEthernetModuleSelection.PlcCm
{
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

    /// <summary>
    ///    Initializes the settings for automatic Ethernet module selection.
    /// </summary>
    public sealed class AutomaticEthernetModuleSelectorSettingsInitializer : ISettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///    Instance of the <see cref="IPrimaryOptionModuleSelectorService"/> interface.
        /// </summary>
        private readonly IPrimaryOptionModuleSelectorService _optionModuleSelectorService;
        
        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="AutomaticEthernetModuleSelectorSettingsInitializer" /> class.
        /// </summary>
        /// <param name="optionModuleSelectorService">
        ///    Instance of the <see cref="IPrimaryOptionModuleSelectorService" /> interface.
        /// </param>
        public AutomaticEthernetModuleSelectorSettingsInitializer(
            IPrimaryOptionModuleSelectorService optionModuleSelectorService)
        {
            _optionModuleSelectorService = optionModuleSelectorService;
        }

        #endregion

        #region >---------------- ISettingsInitializer

        /// <inheritdoc />
        /// <summary>
        ///    Gets a flag indicating whether the initializer is applicable for the configuration of the AOI.
        /// </summary>
        public bool IsApplicable => true;

        /// <inheritdoc />
        /// <summary>
        ///    Applies the configuration settings for the main controller.
        /// </summary>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply()
        {
            // This adds a module and makes it the primary option module; later initializers that
            // read SelectedPrimaryOptionModule depend on it having run first.
            _optionModuleSelectorService.AddModuleAndSelectAsPrimaryOptionModule();
            // Always reports success; no failure from the selector service is checked here.
            return InitializerResponse.Succeeded();
        }
        #endregion
    }
}
