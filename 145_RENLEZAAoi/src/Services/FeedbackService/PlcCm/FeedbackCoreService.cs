namespace RENLEZA.Aoi.Services.FeedbackService.PlcCm
{
    using RENLEZA.Aoi.Configuration.PlcCm;
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Fields.Encoder;
    using RENLEZA.Aoi.Repositories;
    using FenveZa.Connect.Extensions;
    using System.ComponentModel;

    /// <summary>
    /// Feedback core service.
    /// </summary>
    /// <seealso cref="IFeedbackCoreService" />
    public class FeedbackCoreService : RENLEZA.Aoi.ViewModels.BindableBase, IFeedbackCoreService
    {
        private readonly Configuration.PlcCm.IAxisConfiguration _axisConfiguration;
        private readonly ISettingsProvider _settingsProvider;
        private readonly FenveZa.Parameters.IParameter _isLinearParameter;
        private bool _isDualEncoder;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackCoreService" /> class.
        /// </summary>
        /// <param name="axisConfiguration">The axis configuration.</param>
        /// <param name="cachedParameterRepository">The cached parameter repository.</param>
        /// <param name="settingsProvider">The settings provider.</param>
        public FeedbackCoreService(IAxisConfiguration axisConfiguration, ICachedParameterRepository cachedParameterRepository, ISettingsProvider settingsProvider)
        {
            _axisConfiguration = axisConfiguration;
            _settingsProvider = settingsProvider;

            // The stored setting is ignored in basic closed loop setup, so dual encoder always
            // starts false there.
            _isDualEncoder = !IsBasicClosedLoopSetup && settingsProvider.ReadDeviceSetting(SettingNameIsDualLoopEnabled, false);
            // This parameter may be absent. IsLinear then reads false and writes do nothing.
            _isLinearParameter = cachedParameterRepository.Parameter(EncoderViewLinearFeedbackField.P1LinearFeedback);
            if (_isLinearParameter != null)
            {
                _isLinearParameter.PropertyChanged += LinearFeedbackOnPropertyChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is basic closed loop setup.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is basic closed loop setup; otherwise, <c>false</c>.
        /// </value>
        public bool IsBasicClosedLoopSetup => _axisConfiguration.CurrentControlType == Enums.PlcCm.ControlType.RpmShaftControl;

        /// <summary>
        /// Gets a value indicating whether the feedback in linear model.
        /// </summary>
        /// <value>
        /// <c>true</c> if the feedback in linear model otherwise, <c>false</c>.
        /// </value>
        public bool IsLinear
        {
            // Only an integer value of exactly 1 counts as linear; a null parameter gives false.
            get => _isLinearParameter?.Value.AsInt == 1;
            set => _isLinearParameter?.SetValue(value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dual encoder.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dual encoder; otherwise, <c>false</c>.
        /// </value>
        public bool IsDualEncoder
        {
            get => _isDualEncoder;
            set
            {
                // The device setting is written only when it differs from the stored value, but
                // the in-memory flag is always updated.
                if (_settingsProvider.ReadDeviceSetting(SettingNameIsDualLoopEnabled, false) != value)
                {
                    _settingsProvider.WriteDeviceSetting(SettingNameIsDualLoopEnabled, value.ToString());
                }

                // SetProperty raises a change only on a real change, which is what triggers the
                // dual encoder cleanup in FeedbackService.
                SetProperty(ref _isDualEncoder, value);
            }
        }

        private void LinearFeedbackOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes in the underlying parameter are surfaced as IsLinear, so bindings refresh
            // whatever their source.
            RaisePropertyChanged(nameof(IsLinear));
        }

        /// <summary>
        /// This key is shared with the persisted device settings. Renaming it loses previously
        /// saved dual loop choices.
        /// </summary>
        private string SettingNameIsDualLoopEnabled => "RENLEZA.Aoi.ViewModels.EncoderSetupViewModel.SettingNameIsDualLoopEnabled";
    }
}
