/*
 * Keeps the encoder page in step with two services: the slot encoder service supplies the encoder
 * models, mapped into one view model each, and the feedback service supplies the motor control
 * feedback value that decides which encoder is selected and which tab is shown. Property changes
 * on either service remap the view models or move the selection. The three content view models are
 * mapped anew on every read, so each binding fetch gets a new instance.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using AutoMapper;
    using FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService;
    using FenveZa.GuidedSetup.PlcControlledMotion.Services.SlotEncoderService;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
    using FenveZa.GuidedSetup.Shared.ViewModels;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    /// <summary>
    /// Encoder page: the sensorless, feedback mode and motor control feedback contents, and the
    /// encoder port tab that matches the drive's motor control feedback setting.
    /// </summary>
    public sealed class EncoderPageViewModel : PageViewModelBase
    {
        private readonly IFeedbackService _feedbackService;
        private readonly ISlotEncoderWithAmcService _slotEncoderService;
        private readonly IEncoderPageContentService _contentService;
        private readonly IMapper _mapper;
        private int _selectedTabIndex;
        private IEnumerable<IEncoderViewModel> _encoderViewModels;

        public EncoderPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IFeedbackService feedbackService,
            ISlotEncoderWithAmcService slotEncoderService,
            IEncoderPageContentService contentService,
            IMapper mapper)
            : base(aggregateService)
        {
            _feedbackService = feedbackService;
            _slotEncoderService = slotEncoderService;
            _contentService = contentService;
            _mapper = mapper;

            // Both service handlers are attached in the constructor and never detached here, so
            // the services keep this page referenced.
            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;
            InitializeEncoderViewModels();
            _slotEncoderService.PropertyChanged += SlotEncoderServiceOnPropertyChanged;
        }

        public IEnumerable<IEncoderViewModel> EncoderViewModels
        {
            get => _encoderViewModels;
            private set => SetProperty(ref _encoderViewModels, value);
        }

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                // SelectedItem is derived from the tab index, so it is re-announced on every set.
                SetProperty(ref _selectedTabIndex, value);
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// The tab index is compared with the drive port order cast to int, so tab positions must
        /// follow the port enum values; with no match, e.g. an index past the last port, the result
        /// is null.
        /// </summary>
        public IEncoderViewModel SelectedItem => EncoderViewModels.FirstOrDefault(x => (int)x.EncoderDrivePortOrder == SelectedTabIndex);

        public bool SensorlessSettingsConfigurationApplicable => _feedbackService.SensorlessSettingsConfigurationApplicable;

        public IParameterContentViewModel SensorlessSettingsContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.SensorlessSettingsContent);

        public IParameterContentViewModel FeedbackModeContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.FeedbackModeContent);

        public IParameterContentViewModel MotorControlFeedbackContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.MotorControlFeedbackContent);

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names are acted on; other feedback service changes are
            // ignored.
            if (Equals(e.PropertyName, nameof(IFeedbackService.MotorControlFeedbackModel)))
            {
                SelectedEncoderTabSetter();
            }

            if (Equals(e.PropertyName, nameof(IFeedbackService.SensorlessSettingsConfigurationApplicable)))
            {
                RaisePropertyChanged(nameof(SensorlessSettingsConfigurationApplicable));
            }
        }

        private void InitializeEncoderViewModels()
        {
            // Every call maps the whole encoder model list again, giving a new collection of view
            // models that replaces the old one.
            EncoderViewModels = _mapper.Map<IEnumerable<IEncoderViewModel>>(_slotEncoderService.EncoderModels);
            // The selection is reapplied after each remap so the selected flags and SelectedItem
            // point into the new collection.
            SelectedEncoderTabSetter();
        }

        /// <summary>
        /// The motor control feedback value is the drive port order of the encoder in use; that
        /// encoder is marked selected and its tab shown.
        /// </summary>
        private void SelectedEncoderTabSetter()
        {
            // Without a feedback model nothing changes: selection flags and tab index keep their
            // previous values.
            if (_feedbackService.MotorControlFeedbackModel == null)
            {
                return;
            }

            // E.g. a feedback value of 1 becomes the port order with value 1, and tab index 1
            // becomes current.
            var drivePort = (EncoderDrivePortOrder)_feedbackService.MotorControlFeedbackModel.Value.AsInt;
            foreach (var encoderModel in _slotEncoderService.EncoderModels)
            {
                // The flag is set on the encoder models, not the view models, and every model
                // whose port differs is cleared.
                encoderModel.IsSelected = encoderModel.EncoderDrivePortOrder == drivePort;
            }

            SelectedTabIndex = (int)drivePort;
        }

        private void SlotEncoderServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change reported for EncoderModels triggers a remap; other property changes of
            // the service are ignored.
            if (Equals(e.PropertyName, nameof(ISlotEncoderWithAmcService.EncoderModels)))
            {
                InitializeEncoderViewModels();
            }
        }
    }
}
