/*
 * Backs a guided-setup page that shows one tab per encoder model from the slot encoder service and
 * selects the tab given by the feedback service's MotorControlFeedbackModel. The encoder list is
 * mapped through AutoMapper at construction and rebuilt whenever the slot encoder service reports
 * EncoderModels changing. Each rebuild, and each feedback change, re-runs the selection step.
 * Selection writes IsSelected on the service's encoder models and stores the port order as
 * SelectedTabIndex, from which SelectedItem is looked up.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder;
using FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
    public sealed class EncoderPageViewModel : PageViewModelBase
    {
        private readonly IFeedbackService               _feedbackService;
        private readonly ISlotEncoderService            _slotEncoderService;
        private readonly IEncoderPageContentService     _contentService;
        private readonly IMapper                        _mapper;
        private          int                            _selectedTabIndex;
        private          IEnumerable<IEncoderViewModel> _encoderViewModels;

        public EncoderPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IFeedbackService feedbackService,
            ISlotEncoderService slotEncoderService,
            IEncoderPageContentService contentService,
            IMapper mapper)
            : base(aggregateService)
        {
            _feedbackService    = feedbackService;
            _slotEncoderService = slotEncoderService;
            _contentService     = contentService;
            _mapper             = mapper;

            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;

            // Runs after the feedback subscription but before the slot-encoder subscription, so
            // the first build is done directly rather than through the handler.
            InitializeEncoderViewModels();

            _slotEncoderService.PropertyChanged += SlotEncoderServiceOnPropertyChanged;
        }

        private void FeedbackServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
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
                // Raised on every set, even when SetProperty leaves the value unchanged, because
                // SelectedItem is computed from the index.
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public IEncoderViewModel SelectedItem
        {
            // Matches by each view model's port order, not by list position, and yields null when
            // no view model has that order. Example: SelectedTabIndex 2 picks the view model whose
            // EncoderDrivePortOrder casts to 2.
            get { return EncoderViewModels.FirstOrDefault(x => (int)x.EncoderDrivePortOrder == SelectedTabIndex); }
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        private void InitializeEncoderViewModels()
        {
            // Replaces the whole collection, so the view rebinds to new view models rather than
            // updating the existing ones.
            EncoderViewModels = _mapper.Map<IEnumerable<IEncoderViewModel>>(_slotEncoderService.EncoderModels);

            SelectedEncoderTabSetter();
        }

        private void SelectedEncoderTabSetter()
        {
            // With no feedback model yet, the current selection and the IsSelected flags are left
            // as they are.
            if (_feedbackService.MotorControlFeedbackModel == null)
            {
                return;
            }

            // The feedback value is read as an integer and reinterpreted as a port order. For
            // example, AsInt 1 marks the model whose order casts to 1 as selected, clears
            // IsSelected on every other model and sets SelectedTabIndex to 1.
            var selectedTabIndex = (EncoderDrivePortOrder)_feedbackService.MotorControlFeedbackModel.Value.AsInt;

            foreach (var encoderModel in _slotEncoderService.EncoderModels)
            {
                encoderModel.IsSelected = encoderModel.EncoderDrivePortOrder == selectedTabIndex;
            }

            SelectedTabIndex = (int)selectedTabIndex;
        }

        private IParameterContentViewModel GetParameterContentViewModel(
            System.Func<IParameterContentModel> func)
        {
            var model = func.Invoke();

            return _mapper.Map<IParameterContentViewModel>(model);
        }

        private void SlotEncoderServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof on this member access yields just "EncoderModels", so it matches the plain
            // property name in the event.
            if (Equals(e.PropertyName, nameof(_slotEncoderService.EncoderModels)))
            {
                InitializeEncoderViewModels();
            }
        }
    }
}
