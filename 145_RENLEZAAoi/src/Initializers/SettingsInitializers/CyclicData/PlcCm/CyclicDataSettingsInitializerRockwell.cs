namespace RENLEZA.Aoi.Initializers.SettingsInitializers.CyclicData.PlcCm
{
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

    /// <summary>
    ///    Initializes the settings for Cyclic data.
    /// </summary>
    public sealed class CyclicDataSettingsInitializerRockwell : CyclicDataSettingsInitializerBase
    {
        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="CyclicDataSettingsInitializerRockwell" /> class.
        /// </summary>
        /// <param name="parameterModelFactory">
        ///    Instance of the <see cref="IParameterModelFactory" /> interface.
        /// </param>
        /// <param name="configuration">
        ///    Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </param>
        /// <param name="primaryOptionModuleSelectorService">
        ///    Instance of the <see cref="IPrimaryOptionModuleSelectorService" /> interface.
        /// </param>
        /// <param name="parameterRepository">
        ///    Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </param>
        /// <param name="parameterHelper"></param>
        /// <param name="dataRepository">
        ///     Instance of the <see cref="IDataRepository" /> class.
        /// </param>
        public CyclicDataSettingsInitializerRockwell(
            IParameterModelFactory parameterModelFactory,
            IAxisConfiguration configuration,
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            ICachedParameterRepository parameterRepository,
            IParameterHelper parameterHelper,
            IDataRepository dataRepository)
            : base(
                parameterModelFactory,
                configuration,
                primaryOptionModuleSelectorService,
                parameterRepository,
                parameterHelper,
                dataRepository)
        {
        }

        #endregion

        #region >------------------ Base class overrides

        /// <inheritdoc />
        protected override string ResourceFile => Resources.ControlTypeCyclicParameterPointerMapRockwell;

        #endregion
    }
}
