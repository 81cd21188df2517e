/*
 * Page view model for an encoder page with one tab per encoder slot. It maps the slot encoder
 * service's encoder models to view models. It keeps the selected tab in line with the drive port
 * reported by the feedback service and marks the matching encoder model as selected. When either
 * service reports a change to its relevant property, the selection or the whole view-model list is
 * recomputed.
 */
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.Encoder.F600;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Encoder.F600;
using System.Collections.Generic;
using RENLEZA.Aoi.Models.EncoderSlot;

namespace RENLEZA.Aoi.PageViewModels.Encoder.F600
{
    public sealed class EncoderPageViewModel : PageViewModelBase
    {
        private readonly IFeedbackService _feedbackService;
        private readonly ISlotEncoderService _slotEncoderService;
        private readonly IEncoderPageContentService _contentService;
        private readonly IMapper _mapper;
        private int _selectedTabIndex;

        public EncoderPageViewModel(IPageViewModelAggregateService aggregateService,
            IFeedbackService feedbackService,
            ISlotEncoderService slotEncoderService,
            IEncoderPageContentService contentService,
            IMapper mapper) :base(aggregateService)
        {
            _feedbackService = feedbackService;
            _slotEncoderService = slotEncoderService;
            _contentService = contentService;
            _mapper = mapper;

            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;

            // Builds the view models and applies any drive port already known before the slot
            // service handler is attached.
            InitializeEncoderViewModels();

            _slotEncoderService.PropertyChanged += SlotEncoderServiceOnPropertyChanged;
        }

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IFeedbackService.MotorControlFeedbackModel)))
            {
                SelectedEncoderTabSetter();
            }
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
                // SelectedItem is derived from the tab index, so it is announced whenever the
                // index is set.
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public IEncoderViewModel SelectedItem
        {
            // Picks the view model whose port order, cast to int, equals the tab index, and yields
            // null when none matches.
            get { return EncoderViewModels.FirstOrDefault(x => (int)x.EncoderDrivePortOrder == SelectedTabIndex); }
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        private IEnumerable<IEncoderViewModel> _encoderViewModels;

        private void InitializeEncoderViewModels()
        {
            EncoderViewModels = _mapper.Map<IEnumerable<IEncoderViewModel>>(_slotEncoderService.EncoderModels);
            SelectedEncoderTabSetter();
        }

        private void SelectedEncoderTabSetter()
        {
            // Without feedback, the current selection is left as it was.
            if (_feedbackService.MotorControlFeedbackModel == null)
                return;
            // Example: a feedback value of 2 becomes port order 2, so the encoder model with that
            // order gets IsSelected true, all others get false, and the tab index becomes 2.
            var drivePort = (EncoderDrivePortOrder) _feedbackService.MotorControlFeedbackModel.Value.AsInt;
            foreach (IEncoderModel encoderModel in _slotEncoderService.EncoderModels)
            {
                encoderModel.IsSelected = encoderModel.EncoderDrivePortOrder == drivePort;
            }
            SelectedTabIndex = (int)drivePort;
        }

        /// <summary>
        /// Calls the accessor at read time, so each title read maps the current content model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        private void SlotEncoderServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A changed EncoderModels list replaces all view models and reapplies the drive-port
            // selection.
            if (Equals(e.PropertyName, nameof(ISlotEncoderService.EncoderModels)))
            {
                InitializeEncoderViewModels();
            }
        }
    }
}
