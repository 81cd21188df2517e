namespace RENLEZA.Aoi.Initializers.SettingsInitializers.BrakeControl.PlcCm
{
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Fields.PlcCm;
    using RENLEZA.Aoi.Repositories;
    using FenveZa.Parameters.Values;

    /// <summary>
    ///    Initializes the settings for mechanical brakes.
    /// </summary>
    public class BrakeControlSettingsInitializer : ISettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///     Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </summary>
        private readonly IAxisConfiguration _axisConfiguration;

        /// <summary>
        ///    Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </summary>
        private readonly ICachedParameterRepository _cachedParameterRepository;

        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="BrakeControlSettingsInitializer" /> class.
        /// </summary>
        /// <param name="axisConfiguration">
        ///     Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </param>
        /// <param name="cachedParameterRepository">
        ///     Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </param>
        public BrakeControlSettingsInitializer(
            IAxisConfiguration axisConfiguration,
            ICachedParameterRepository cachedParameterRepository)
        {
            _axisConfiguration = axisConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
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
        ///    Applies the configuration settings.
        /// </summary>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply()
        {
            // Each parameter is written only if the repository returns it; a missing one is
            // skipped silently and the result is still success.
            var stopModeParameter = _cachedParameterRepository.Parameter(
                MechanicalBrakeControlSetupViewStopAndRampField.StopMode);

            if (stopModeParameter != null)
            {
                var isAmc = _axisConfiguration.IsAmcRelatedControlType;
                // AMC-related control types get stop mode 2, all others 1.
                stopModeParameter.SetValue((PValue)(isAmc ? 2 : 1));
            }

            // The same variable is reused for the ramp mode parameter.
            stopModeParameter = _cachedParameterRepository.Parameter(
                MechanicalBrakeControlSetupViewStopAndRampField.RampModeSelect);

            if (stopModeParameter != null)
            {
                // Ramp mode select is always set to 0, whatever the control type.
                stopModeParameter.SetValue((PValue) 0m);
            }

            return InitializerResponse.Succeeded();
        }
        #endregion
    }
}
