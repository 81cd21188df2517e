/*
 * Backs the PID threshold page. Page text comes from the content service and is mapped to view
 * models each time it is read. Flags and error text are read straight from the coordinator. Two
 * yes/no questions are built once in the constructor. Answers chosen in those questions are
 * written into the coordinator. Change events from the coordinator and the content service are
 * relayed as notifications under this view model's own property names, so bindings read them
 * again. The high-trip answer also flows back from the coordinator to its question; the
 * low-threshold answer only flows outward.
 */
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
	public sealed class PidThresholdsPageViewModel : PageViewModelBase
	{
		#region Constructor and DI
		private readonly IPidThresholdsCoordinator _coordinator;
		private readonly IPidThresholdsContentService _contentService;
		private readonly IMapper _mapper;
		public PidThresholdsPageViewModel(IPageViewModelAggregateService aggregateService,
			IPidThresholdsCoordinator coordinator,
			IPidThresholdsContentService contentService,
			IMapper mapper)
			: base(aggregateService)
		{
			_coordinator = coordinator;
			_contentService = contentService;
			_mapper = mapper;

			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
			_contentService.PropertyChanged += ContentServiceOnPropertyChanged;

			var lowThresholdQuestion = _contentService.LowThresholdQuestion;
			// The mapper may return null for this question. When it does, seeding and subscription
			// are skipped and the property stays null.
			LowThresholdQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(lowThresholdQuestion);
			if (LowThresholdQuestionViewModel != null)
			{
				// The answer is seeded from the coordinator before the handler is attached, so
				// this first assignment is not written back into the coordinator.
				LowThresholdQuestionViewModel.SelectedValue = coordinator.TripTheDriveIfPidGoesTooLow;
				LowThresholdQuestionViewModel.PropertyChanged += LowThresholdViewModelOnPropertyChanged;
			}

			var highTripQuestion = _contentService.HighTripQuestion;
			HighTripQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(highTripQuestion);
			if (HighTripQuestionViewModel != null)
			{
				HighTripQuestionViewModel.SelectedValue = coordinator.TripTheDriveIfPidGoesTooHigh;
				HighTripQuestionViewModel.PropertyChanged += HighTripViewModelOnPropertyChanged;
			}
		}
		#endregion

		#region Properties
		public IParameterContentViewModel TitleContentViewModel
		{
			get
			{
				// Nothing is cached: each read runs the lambda and maps the current model again,
				// so a raised notification makes the binding pick up fresh content.
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.TitleContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel PIDFeedbackHighSleepEnableContent
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.PIDFeedbackHighSleepEnableContent;
					return model;
				});
			}
		}

		public bool PIDFeedbackHighSleepEnableConfiguration => _coordinator.PIDFeedbackHighSleepEnableConfiguration;
		
		/// <summary>
		/// True for any non-null, non-empty message; an empty string counts as no error.
		/// </summary>
		public bool HasSetupErrorMessage => !string.IsNullOrEmpty(_coordinator.SetupErrorMessage);

		public string SetupErrorMessage => _coordinator.SetupErrorMessage;

		public IParameterContentViewModel HighThresholdContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.HighThresholdContent;
					return model;
				});
			}
		}

		public IMultipleChoiceQuestionViewModel HighTripQuestionViewModel { get; }
		public IMultipleChoiceQuestionViewModel LowThresholdQuestionViewModel { get; }

		public bool HighTripThresholdConfigApplicable => _coordinator.HighTripThresholdConfigApplicable;
		public bool LowTripThresholdConfigApplicable => _coordinator.LowTripThresholdConfigApplicable;

		public IParameterContentViewModel HighTripThresholdContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.HighTripThresholdContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel LowThresholdContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var lowThresholdContent = _contentService.LowThresholdContent;
					return lowThresholdContent;
				});
			}
		}
		#endregion

		#region Private Methods
		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Relays the applicability flags under this view model's property names; their getters
			// then read the coordinator again.
			if (Equals(e.PropertyName, nameof(_coordinator.HighTripThresholdConfigApplicable)))
				RaisePropertyChanged(nameof(HighTripThresholdConfigApplicable));
			if (Equals(e.PropertyName, nameof(_coordinator.LowTripThresholdConfigApplicable)))
				RaisePropertyChanged(nameof(LowTripThresholdConfigApplicable));

			if (Equals(e.PropertyName, nameof(_coordinator.TripTheDriveIfPidGoesTooHigh)))
			{
				// Writes only when the values differ. A change that started in the question was
				// already pushed into the coordinator by HighTripViewModelOnPropertyChanged, so it
				// does not bounce back into the question.
				if (HighTripQuestionViewModel != null && HighTripQuestionViewModel.SelectedValue != _coordinator.TripTheDriveIfPidGoesTooHigh)
					HighTripQuestionViewModel.SelectedValue = _coordinator.TripTheDriveIfPidGoesTooHigh;
			}

			if (Equals(e.PropertyName, nameof(_coordinator.SetupErrorMessage)))
			{
				// Both are raised because HasSetupErrorMessage is derived from the same message.
				RaisePropertyChanged(nameof(HasSetupErrorMessage));
				RaisePropertyChanged(nameof(SetupErrorMessage));
			}
		}

		private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Of the content-service changes, only the low-threshold content is relayed here.
			if (Equals(e.PropertyName, nameof(_contentService.LowThresholdContent)))
				RaisePropertyChanged(nameof(LowThresholdContentViewModel));
		}

		private void HighTripViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Pushes the user's choice into the coordinator. If the coordinator raises a change
			// for it, the equality check in CoordinatorOnPropertyChanged stops the round trip.
			if (Equals(e.PropertyName, nameof(HighTripQuestionViewModel.SelectedValue)))
				_coordinator.TripTheDriveIfPidGoesTooHigh = HighTripQuestionViewModel.SelectedValue;
		}

		private void LowThresholdViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Writes the low-threshold answer into the coordinator; coordinator changes to this
			// value are not relayed back to the question.
			if (Equals(e.PropertyName, nameof(LowThresholdQuestionViewModel.SelectedValue)))
				_coordinator.TripTheDriveIfPidGoesTooLow = LowThresholdQuestionViewModel.SelectedValue;
		}

		private IParameterContentViewModel
			GetParameterContentViewModel(System.Func<IParameterContentModel> func)
		{
			// Runs the selector at call time and maps whatever model it returns, so each property
			// read reflects the content service's current state.
			var model = func.Invoke();
			var viewModel = _mapper.Map<IParameterContentViewModel>(model);
			return viewModel;
		}
		#endregion
	}
}
