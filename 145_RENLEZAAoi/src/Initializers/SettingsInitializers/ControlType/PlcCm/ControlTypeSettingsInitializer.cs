namespace RENLEZA.Aoi.Initializers.SettingsInitializers.ControlType.PlcCm
{
    using System.Linq;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Repositories;

    /// <summary>
    ///    Initializes the settings for the Control Type.
    /// </summary>
    public sealed class ControlTypeSettingsInitializer : ISettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///    Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </summary>
        private readonly IAxisConfiguration _axisConfiguration;

        /// <summary>
        ///    Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </summary>
        private readonly ICachedParameterRepository _cachedParameterRepository;

        /// <summary>
        ///    Instance of the <see cref="IParameterHelper" /> interface.
        /// </summary>
        private readonly IParameterHelper _parameterHelper;

        /// <summary>
        ///     Instance of the <see cref="IDataRepository" /> interface.
        /// </summary>
        private readonly IDataRepository _dataRepository;

        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="ControlTypeSettingsInitializer" /> class.
        /// </summary>
        /// <param name="axisConfiguration">
        ///    Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </param>
        /// <param name="cachedParameterRepository">
        ///    Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </param>
        /// <param name="parameterHelper">
        ///    Instance of the <see cref="IParameterHelper" /> interface.
        /// </param>
        /// <param name="dataRepository">
        ///     Instance of the <see cref="IDataRepository" /> interface.
        /// </param>
        public ControlTypeSettingsInitializer(
            IAxisConfiguration axisConfiguration,
            ICachedParameterRepository cachedParameterRepository, IParameterHelper parameterHelper, IDataRepository dataRepository)
        {
            _axisConfiguration = axisConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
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
            // A null map is skipped and still counts as success; an empty map simply sets nothing.
            var parameterSettingMapData = _dataRepository.GetControlTypeParameterValueMap();

            if (parameterSettingMapData != null)
            {
                // Only entries for the current control type are applied to the drive parameters.
                var filteredMapData = parameterSettingMapData.Where(x => x.ControlType == _axisConfiguration.CurrentControlType).ToList();
                _parameterHelper.SetParametersValues(_cachedParameterRepository.Parameter, filteredMapData);
            }

            return InitializerResponse.Succeeded();
        }

        #endregion
    }
}
