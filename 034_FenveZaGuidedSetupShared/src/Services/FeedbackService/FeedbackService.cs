namespace FenveZa.GuidedSetup.Shared.Services.FeedbackService
{
    using FenveZa.Parameters;
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.Fields;
    using FenveZa.GuidedSetup.Shared.Fields.Encoder;
    using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
    using System.ComponentModel;
    using System.Linq;
    /// <summary>
    /// Feedback service.
    /// </summary>
    /// <seealso cref="BindableBase" />
    /// <seealso cref="IFeedbackService" />
    public class FeedbackService : BindableBase, IFeedbackService
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IFeedbackCoreService _feedbackCoreService;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ISlotEncoderService _slotEncoderService;
        private readonly IParameterModel _motorControlFeedbackParameterModel;
        private IParameterModel _sensorlessSettingsModel;
        private bool _isEnabledSensorlessSettings;
        private IParameterModel _motorControlFeedbackModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackService"/> class.
        /// </summary>
        /// <param name="feedbackCoreService">The feedback core service.</param>
        /// <param name="cachedParameterRepository">The cached parameter repository.</param>
        /// <param name="parameterModelFactory">The parameter model factory.</param>
        /// <param name="slotEncoderService">The slot encoder service.</param>
        public FeedbackService(IFeedbackCoreService feedbackCoreService, ICachedParameterRepository cachedParameterRepository, IParameterModelFactory parameterModelFactory, ISlotEncoderService slotEncoderService)
        {
            _feedbackCoreService = feedbackCoreService;
            _parameterModelFactory = parameterModelFactory;
            _slotEncoderService = slotEncoderService;
            _cachedParameterRepository = cachedParameterRepository;

            // The feedback mode field may yield no model, so every later use of FeedbackModeModel
            // has to tolerate null.
            FeedbackModeModel = _parameterModelFactory.Build<EncoderSetupViewFeedbackModeField>().FirstOrDefault();
            if (FeedbackModeModel != null)
            {
                FeedbackModeModel.PropertyChanged += ParameterFeedbackMode_PropertyChanged;
            }

            // Mnemonic list rebuilds in MotorControlFeedbackModel only run when this model exists;
            // if it is null that getter returns null.
            _motorControlFeedbackParameterModel = _parameterModelFactory.Build<MotorControlFeedbackField>().FirstOrDefault();
            if (_motorControlFeedbackParameterModel != null)
            {
                _motorControlFeedbackParameterModel.PropertyChanged += MotorControlFeedbackParameterModelOnPropertyChanged;
            }

            // These subscriptions must be in place before Initialize runs, so that a value written
            // during start-up reaches the handlers.
            slotEncoderService.PropertyChanged += SlotEncoderServiceOnPropertyChanged;
            feedbackCoreService.PropertyChanged += FeedbackCoreServiceOnPropertyChanged;
            // This is evaluated once here because the property-changed handler only fires on later
            // feedback mode changes.
            SetSensorlessSettingsConfigurationApplicable();
            Initialize();
        }

        private void SlotEncoderServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A changed encoder list makes the cached mnemonic list stale. Clearing the cache
            // forces the next read of MotorControlFeedbackModel to rebuild it.
            if (Equals(e.PropertyName, nameof(_slotEncoderService.EncoderModels)))
            {
                _motorControlFeedbackModel = null;
                RaisePropertyChanged(nameof(MotorControlFeedbackModel));
            }
        }

        private void MotorControlFeedbackParameterModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A value change drops the cache too, so the next read checks the value against the
            // rebuilt list again.
            if (Equals(e.PropertyName, nameof(_motorControlFeedbackParameterModel.Value)))
            {
                _motorControlFeedbackModel = null;
                RaisePropertyChanged(nameof(MotorControlFeedbackModel));
            }
        }

        private void FeedbackCoreServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dual encoder cleanup runs before the change is forwarded, so listeners read the
            // cleared state.
            if (Equals(e.PropertyName, nameof(IFeedbackCoreService.IsDualEncoder)))
            {
                IsDualEncoderChanged();
            }

            // Every core property change is re-raised under the same name, because this class
            // exposes those members as pass-through properties.
            RaisePropertyChanged(e.PropertyName);
        }

        private void Initialize()
        {
            // Outside basic closed loop setup, the RFC feedback mode is reset to 0 on every
            // construction.
            if (!IsBasicClosedLoopSetup)
            {
                _cachedParameterRepository.Parameter(EncoderSetupViewFeedbackModeField.RfcFbckMode)?.SetValue(0m);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is basic closed loop setup.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is basic closed loop setup; otherwise, <c>false</c>.
        /// </value>
        public bool IsBasicClosedLoopSetup => _feedbackCoreService.IsBasicClosedLoopSetup;

        /// <summary>
        /// Gets a value indicating whether the feedback is a dual encoder.
        /// </summary>
        /// <value>
        /// <c>true</c> if the feedback is a dual encoder otherwise, <c>false</c>.
        /// </value>
        public bool IsDualEncoder
        {
            get => _feedbackCoreService.IsDualEncoder;
            set => _feedbackCoreService.IsDualEncoder = value;
        }

        /// <summary>
        /// Gets a value indicating whether the feedback in linear model.
        /// </summary>
        /// <value>
        /// <c>true</c> if the feedback in linear model otherwise, <c>false</c>.
        /// </value>
        public bool IsLinear
        {
            get => _feedbackCoreService.IsLinear;
            set => _feedbackCoreService.IsLinear = value;
        }

        /// <summary>
        /// Gets a value indicating whether the Sensorless Settings configuration was enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if the Sensorless Settings was enabled; otherwise, <c>false</c>.
        /// </value>
        public bool SensorlessSettingsConfigurationApplicable
        {
            get => _isEnabledSensorlessSettings;
            private set => SetProperty(ref _isEnabledSensorlessSettings, value);
        }

        /// <summary>
        /// Gets the sensorless mode filter model.
        /// </summary>
        /// <value>
        /// The sensorless mode filter model.
        /// </value>
        public IParameterModel SensorlessModeFilterModel
        {
            // This is built lazily on first read and then cached. A null build result is retried
            // on the next read.
            get => _sensorlessSettingsModel ?? (_sensorlessSettingsModel = _parameterModelFactory.Build<EncoderSetupViewSensorlessSettingsField>().FirstOrDefault());
        }

        /// <summary>
        /// Gets the type of the feedback device.
        /// </summary>
        /// <value>
        /// The type of the feedback device.
        /// </value>
        public IParameterModel FeedbackModeModel { get; }

        /// <summary>
        /// Gets the motor control feedback model.
        /// </summary>
        /// <value>
        /// The motor control feedback model.
        /// </value>
        public IParameterModel MotorControlFeedbackModel
        {
            get
            {
                // Reading the field into a local means the null check and the return use the same
                // reference.
                var cachedModel = _motorControlFeedbackModel;
                if (cachedModel != null)
                {
                    return cachedModel;
                }

                if (_motorControlFeedbackParameterModel != null)
                {
                    var mnemonicCaptionList = _slotEncoderService.EncoderModels.Where(model =>
                    {
                        // Unavailable encoders never appear. In single encoder mode only the
                        // DriveP1 port is offered; in dual mode every available port
                        // is offered.
                        if (!model.IsAvailable)
                        {
                            return false;
                        }

                        if (IsDualEncoder) { return true; }
                        return model.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1;
                    }).OrderBy(x => x.EncoderDrivePortOrder).Select(x => new NullableKeyValuePair<long, string>((long)x.EncoderDrivePortOrder, x.DefaultName)).ToList();

                    // The current value is captured before the list is replaced, so it can be kept
                    // when it is still a valid choice.
                    var oldMotorControlFeedbackValue = _motorControlFeedbackParameterModel.Value;

                    // In dual mode the fallback is 1 rather than the parameter's own default.
                    var targetDefault = IsDualEncoder ? 1m : _motorControlFeedbackParameterModel.Default.Value;
                    _motorControlFeedbackParameterModel.OverrideMnemonicCaptionList(mnemonicCaptionList);
                    // The old value is kept only if the new list still contains it. For example,
                    // if the old value is 2 and the list holds only port 1, the value falls back
                    // to the target default.
                    _motorControlFeedbackParameterModel.SetValue(_motorControlFeedbackParameterModel.MnemonicCaptionList.Any(x => x.Value == oldMotorControlFeedbackValue) ? oldMotorControlFeedbackValue : targetDefault);
                }

                // The assignment caches the model, so the rebuild work above runs again only after
                // the cache is cleared.
                return _motorControlFeedbackModel = _motorControlFeedbackParameterModel;
            }
        }

        private void ParameterFeedbackMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(FeedbackModeModel.Value)))
            {
                SetSensorlessSettingsConfigurationApplicable();
            }
        }

        private void SetSensorlessSettingsConfigurationApplicable()
        {
            var value = FeedbackModeModel as IParameter;
            // A missing model or a non-IParameter model yields -1, which disables sensorless
            // settings.
            var feedbackModeValue = value?.Value.AsInt ?? -1;
            // Only feedback modes 1 and 3 enable the sensorless settings.
            SensorlessSettingsConfigurationApplicable = feedbackModeValue == 1 || feedbackModeValue == 3;
        }

        private void IsDualEncoderChanged()
        {
            // Leaving dual mode zeroes the first linear feedback of slot 0 port 1 and the motor
            // control feedback. Entering dual mode only refreshes the list.
            if (!IsDualEncoder)
            {
                // Clean Up Old (Master) Values
                (_slotEncoderService.EncoderModelSlot0Port1.LinearFeedbackModels.FirstOrDefault() as IParameter)?.SetValue(0m);

                _cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck)?.SetValue(0m);
            }

            // The list depends on IsDualEncoder, so the cache is dropped and listeners are told to
            // read it again.
            _motorControlFeedbackModel = null;
            RaisePropertyChanged(nameof(MotorControlFeedbackModel));
        }
    }
}
