namespace RENLEZA.Aoi.Initializers.SettingsInitializers.CyclicData.PlcCm
{
    using System.Linq;
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.DataModel;
    using RENLEZA.Aoi.Fields.PlcCm;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
    using RENLEZA.Aoi.Factories;
    using FenveZa.Connect.Extensions;

    /// <summary>
    ///    Initializes the settings for Cyclic data.
    /// </summary>
    public abstract class CyclicDataSettingsInitializerBase : IOptionModuleSettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///    Instance of the <see cref="IParameterModelFactory" /> interface.
        /// </summary>
        private readonly IParameterModelFactory _parameterModelFactory;

        /// <summary>
        ///    Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </summary>
        private readonly IAxisConfiguration _configuration;

        /// <summary>
        ///    Instance of the <see cref="IPrimaryOptionModuleSelectorService" /> interface.
        /// </summary>
        private readonly IPrimaryOptionModuleSelectorService _primaryOptionModuleSelectorService;

        /// <summary>
        ///    Instance of the <see cref="ICachedParameterRepository" /> interface.
        /// </summary>
        private readonly ICachedParameterRepository _parameterRepository;

        /// <summary>
        ///    Instance of the <see cref="IParameterHelper" /> interface.
        /// </summary>
        private readonly IParameterHelper _parameterHelper;

        /// <summary>
        ///    Instance of the <seealso cref="IDataRepository" /> interface.
        /// </summary>
        private readonly IDataRepository _dataRepository;

        #endregion

        #region >---------------- Base class overrides

        /// <summary>
        ///    Gets the content of the embedded database file.
        /// </summary>
        protected abstract string ResourceFile { get; }

        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="CyclicDataSettingsInitializerBase" />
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
        protected CyclicDataSettingsInitializerBase(
            IParameterModelFactory parameterModelFactory,
            IAxisConfiguration configuration,
            IPrimaryOptionModuleSelectorService primaryOptionModuleSelectorService,
            ICachedParameterRepository parameterRepository,
            IParameterHelper parameterHelper,
            IDataRepository dataRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _configuration = configuration;
            _primaryOptionModuleSelectorService = primaryOptionModuleSelectorService;
            _parameterRepository = parameterRepository;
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
        ///    Applies the configuration settings for the main controller.
        /// </summary>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply()
        {
            // A missing module, slot or device becomes null, which the overload below reports as a
            // failure.
            var ethernetCommunicationsTypeDevice = _primaryOptionModuleSelectorService.SelectedPrimaryOptionModule?.Slot?.Device;
            return Apply(ethernetCommunicationsTypeDevice);
        }

        /// <inheritdoc />
        /// <summary>
        ///    Applies the configuration settings for the specified ethernet device.
        /// </summary>
        /// <param name="selectedEthernetDevice">
        ///    Ethernet device to which the configuration settings need to be applied
        /// </param>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply(IConnectDevice selectedEthernetDevice)
        {
            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed(Resources.ErrorCyclicData);
            }

            // The resource text is read once into a local, but the empty-string test reads the
            // property again.
            var embeddedResourceFile = ResourceFile;
            if (ResourceFile != string.Empty)
            {
                // Only rows for the current control type are kept, so a control type with no rows
                // in the resource maps nothing and still succeeds.
                var parameterSettingMapData = _dataRepository.GetEthernetRoutingParameterMap(embeddedResourceFile).Where(x => x.ControlType == _configuration.CurrentControlType).ToList();
                // The device's parameter lookup is passed twice, with the cached drive repository
                // between them, so the helper can resolve names on both the module and the drive.
                _parameterHelper.SetParameterSettingMap(parameterSettingMapData, selectedEthernetDevice.Parameter, _parameterRepository.Parameter, selectedEthernetDevice.Parameter);
            }
            return InitializerResponse.Succeeded();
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
            if (selectedEthernetDevice == null)
            {
                return InitializerResponse.Failed(Resources.ErrorCyclicData);
            }

            // Remove uses the general cyclic parameter map, not the vendor resource file that
            // Apply uses, so both sources must list the same parameters for a clean removal.
            var parameterNames = _dataRepository.GetCyclicParameterMap()
                .Where(x => x.ControlType == _configuration.CurrentControlType)
                .ToList()
                .OrderBy(x => x.MapNumber)
                .Select(x => x.ParameterName);
            // The models are built against the module's parameters, so only module-side entries
            // are reset; drive parameters set during Apply are left as they are.
            var parameterModels = _parameterModelFactory.Build(parameterNames, selectedEthernetDevice.Parameter);
            foreach (IParameterModel parameterModel in parameterModels)
            {
                _parameterHelper.ToDefault(parameterModel);
            }

            return InitializerResponse.Succeeded();
        }
        #endregion
    }
}
