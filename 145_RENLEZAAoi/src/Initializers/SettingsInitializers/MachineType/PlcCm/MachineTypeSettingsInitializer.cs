namespace RENLEZA.Aoi.Initializers.SettingsInitializers.MachineType.PlcCm
{
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.Services.FeedbackService;
    using RENLEZA.Aoi.Services;

    /// <summary>
    ///    Initializes the setting of the machine type and related settings.
    /// </summary>
    public class MachineTypeSettingsInitializer : ISettingsInitializer
    {
        #region >---------------- Fields

        /// <summary>
        ///    Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </summary>
        private readonly IAxisConfiguration _axisConfiguration;

        /// <summary>
        ///    Instance of the <see cref="IFeedbackService" /> interface.
        /// </summary>
        private readonly IFeedbackService _feedbackService;

        /// <summary>
        ///    Instance of the <see cref="IUnitsService" /> interface.
        /// </summary>
        private readonly IUnitsService _unitsService;

        #endregion

        #region >---------------- Constructors

        /// <summary>
        ///    Initializes a new instance of the <see cref="MachineTypeSettingsInitializer" /> class.
        /// </summary>
        /// <param name="axisConfiguration">
        ///    Instance of the <see cref="IAxisConfiguration" /> interface.
        /// </param>
        /// <param name="feedbackService">
        ///    Instance of the <see cref="IFeedbackService" /> interface.
        /// </param>
        /// <param name="unitsService">
        ///    Instance of the <see cref="IUnitsService" /> interface.
        /// </param>
        public MachineTypeSettingsInitializer(
            IAxisConfiguration axisConfiguration,
            IFeedbackService feedbackService,
            IUnitsService unitsService)
        {
            _axisConfiguration = axisConfiguration;
            _feedbackService = feedbackService;
            _unitsService = unitsService;
        }

        #endregion

        #region >---------------- ISettingsInitializer

        /// <summary>
        ///    Gets a flag indicating whether the initializer is applicable for the configuration of the AOI.
        /// </summary>
        public bool IsApplicable
        {
            get { return true; }
        }

        /// <summary>
        ///    Applies the configuration settings.
        /// </summary>
        /// <returns>
        ///    <see cref="IInitializerResponse" />.
        /// </returns>
        public IInitializerResponse Apply()
        {
            // Only a rotary machine or a control type outside the AMC-related group forces
            // feedback to non-linear; otherwise IsLinear keeps whatever value it already had, so
            // this never sets it to true.
            var isRotaryMachine = _axisConfiguration.IsRotaryMachineType;
            var isAmcRelatedControlType = _axisConfiguration.IsAmcRelatedControlType;
            if (isRotaryMachine || !isAmcRelatedControlType)
            {
                _feedbackService.IsLinear = false;
            }

            // Rollover is cleared for a linear machine or a control type without position
            // capability; in every other case RotaryRolloverRequired is left unchanged.
            var isLinearMachine = _axisConfiguration.IsLinearMachineType;
            var isPositionCapable = _axisConfiguration.IsPositionCapableControlType;
            if (isLinearMachine || !isPositionCapable)
            {
                _unitsService.RotaryRolloverRequired = false;
            }

            // Always succeeds; neither branch can report a failure.
            return InitializerResponse.Succeeded();
        }

        #endregion
    }
}
