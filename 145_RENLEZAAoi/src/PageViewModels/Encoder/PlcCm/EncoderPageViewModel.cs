/*
 * Drives the PlcCm encoder page. It maps the slot encoder service's encoder models into one view
 * model per drive port. It also keeps the selected tab in step with the feedback service's motor
 * control feedback value. When that value changes, each encoder model's IsSelected flag is set by
 * whether its port matches, and SelectedTabIndex moves to that port, which also refreshes
 * SelectedItem. If the slot encoder service replaces EncoderModels, the view models are rebuilt
 * and the selection is applied again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.SlotEncoderService.PlcCm;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Encoder.PlcCm;

namespace RENLEZA.Aoi.PageViewModels.Encoder.PlcCm
{
    /// <summary>
    /// Encoder page of the PlcCm setup: the sensorless, feedback mode and motor control feedback
    /// contents, and the encoder port tab matching the drive's feedback setting.
    /// </summary>
    public sealed class EncoderPageViewModel : PageViewModelBase
    {
        private readonly IFeedbackService _feedbackService;
        private readonly ISlotEncoderWithAmcService _slotEncoderService;
        private readonly IEncoderPageContentService _contentService;
        private readonly IMapper _mapper;
        private int _selectedTabIndex;
        private IEnumerable<IEncoderViewModel> _encoderViewModels;

        public EncoderPageViewModel(IPageViewModelAggregateService aggregateService,
            IFeedbackService feedbackService,
            ISlotEncoderWithAmcService slotEncoderService,
            IEncoderPageContentService contentService,
            IMapper mapper) : base(aggregateService)
        {
            _feedbackService = feedbackService;
            _slotEncoderService = slotEncoderService;
            _contentService = contentService;
            _mapper = mapper;

            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;
            // Builds the view models and picks the tab from the current feedback value, so the
            // page is complete before any slot encoder event arrives.
            InitializeEncoderViewModels();
            _slotEncoderService.PropertyChanged += SlotEncoderServiceOnPropertyChanged;
        }

        public IEnumerable<IEncoderViewModel> EncoderViewModels
        {
            get { return _encoderViewModels; }
            private set { SetProperty(ref _encoderViewModels, value); }
        }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                SetProperty(ref _selectedTabIndex, value);
                // This line runs on every set, even when the index is unchanged, so SelectedItem
                // is looked up again after the encoder view models have been rebuilt.
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public IEncoderViewModel SelectedItem
        {
            // Compares the tab index with each view model's port order cast to int. If no view
            // model matches, for example when the index lies outside the listed ports, the result
            // is null.
            get { return EncoderViewModels.FirstOrDefault(x => (int)x.EncoderDrivePortOrder == SelectedTabIndex); }
        }

        public bool SensorlessSettingsConfigurationApplicable => _feedbackService.SensorlessSettingsConfigurationApplicable;

        public IParameterContentViewModel SensorlessSettingsContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.SensorlessSettingsContent);

        public IParameterContentViewModel FeedbackModeContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.FeedbackModeContent);

        public IParameterContentViewModel MotorControlFeedbackContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.MotorControlFeedbackContent);

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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
            // EncoderViewModels is assigned before the tab is selected, so the SelectedItem
            // notification raised from there searches the new collection.
            EncoderViewModels = _mapper.Map<IEnumerable<IEncoderViewModel>>(_slotEncoderService.EncoderModels);
            SelectedEncoderTabSetter();
        }

        private void SelectedEncoderTabSetter()
        {
            // With no motor control feedback model, the selection flags and tab index keep their
            // previous values.
            if (_feedbackService.MotorControlFeedbackModel == null)
                return;
            // The parameter's integer value is cast straight to the port order enum. A value of 2
            // selects the port whose EncoderDrivePortOrder is 2, and also tab index 2.
            var drivePort = (EncoderDrivePortOrder)_feedbackService.MotorControlFeedbackModel.Value.AsInt;
            foreach (IEncoderModel encoderModel in _slotEncoderService.EncoderModels)
            {
                // Only the models on the matching port are marked selected. Every other model is
                // cleared, so an earlier selection does not linger.
                encoderModel.IsSelected = encoderModel.EncoderDrivePortOrder == drivePort;
            }
            SelectedTabIndex = (int)drivePort;
        }

        private void SlotEncoderServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ISlotEncoderWithAmcService.EncoderModels)))
            {
                InitializeEncoderViewModels();
            }
        }
    }
}
