namespace RENLEZA.Aoi.Initializers.SettingsInitializers.PidSetup.F600
{
    using RENLEZA.Aoi.Configuration.F600;
    using RENLEZA.Aoi.Enums.F600;
    using RENLEZA.Aoi.Fields.PidSetup.F600;
    using RENLEZA.Aoi.Repositories;
    using FenveZa.Parameters.Values;

    /// <summary>
    ///    Initializes the <see cref="PidEnableField.Pid1Enable" /> parameter.
    /// </summary>
    public sealed class PidSetupSettingsInitializer : ISettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///    Instance of the <see cref="IPumpConfiguration" /> interface.
        /// </summary>
        private readonly IPumpConfiguration _configuration;

        /// <summary>
        ///    Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </summary>
        private readonly ICachedParameterRepository _cachedParameterRepository;

        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="PidSetupSettingsInitializer" /> class.
        /// </summary>
        /// <param name="configuration">
        ///     Instance of the <see cref="IPumpConfiguration" /> interface.
        /// </param>
        /// <param name="cachedParameterRepository">
        ///     Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </param>
        public PidSetupSettingsInitializer(
            IPumpConfiguration configuration,
            ICachedParameterRepository cachedParameterRepository)
        {
            _configuration = configuration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        #endregion

        #region >---------------- ISettingsInitializer

        /// <inheritdoc />
        /// <summary>
        ///    Gets a flag indicating whether the initializer is applicable for the configuration of the AOI.
        /// </summary>
        public bool IsApplicable => Equals(_configuration.CurrentPumpControlType, PumpControlType.MultiLeader) ||
                                    Equals(_configuration.CurrentPumpControlType, PumpControlType.Cascade);

        /// <inheritdoc />
        /// <summary>
        ///    Applies the configuration settings.
        /// </summary>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply()
        {
            // Unlike the brake initializer there is no null check; if the repository returns no
            // parameter for this name, Apply throws instead of returning a failed response.
            _cachedParameterRepository.Parameter(PidEnableField.Pid1Enable.ToString()).SetValue((PValue) 1m);
            return InitializerResponse.Succeeded();
        }
        #endregion
    }
}
