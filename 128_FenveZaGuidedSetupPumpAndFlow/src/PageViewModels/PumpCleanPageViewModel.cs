/*
 * Drives the pump-cleaning page. Two yes/no questions, whether cleaning is required and whether
 * the pump can run backwards, are mapped once in the constructor, seeded from the coordinator, and
 * wired so user answers are written back into it. Visibility flags are read live from the
 * coordinator. Content blocks, including I/O content and a cleaning profile image, are mapped from
 * the content service on each property read. Change events from the content service and
 * coordinator become notifications under this class's property names, and coordinator changes to
 * the run-backwards answer are also pushed into its question.
 */
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
	public sealed class PumpCleanPageViewModel : PageViewModelBase
	{
		#region Constructor and DI
		private readonly IPumpCleanSetupContentService _contentService;
		private readonly IPumpCleanSetupCoordinator _coordinator;
		private readonly IMapper _mapper;
		public PumpCleanPageViewModel(IPageViewModelAggregateService aggregateService,
			IPumpCleanSetupContentService contentService,
			IPumpCleanSetupCoordinator coordinator,
			IMapper mapper)
			: base(aggregateService)
		{
			_contentService = contentService;
			_coordinator = coordinator;
			_mapper = mapper;

			// Both subscriptions are made before the question view models exist; the coordinator
			// handler null-checks the run-backwards question before touching it.
			_contentService.PropertyChanged += ContentServiceOnPropertyChanged;
			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

			var cleaningRequiredQuestion = _contentService.PumpCleaningRequiredQuestion;
			// Mapping may return null; the question is then left unseeded and unsubscribed.
			CleaningRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(cleaningRequiredQuestion);
			if (CleaningRequiredQuestionViewModel != null)
			{
				// The value is seeded before subscribing, so the starting value is not echoed back
				// into the coordinator.
				CleaningRequiredQuestionViewModel.SelectedValue = coordinator.IsPumpCleaningRequired;
				CleaningRequiredQuestionViewModel.PropertyChanged += CleaningRequiredQuestionViewModelOnPropertyChanged;
			}

			var pumpCanRunBackwardsQuestion = _contentService.CanThePumpRunBackwardsQuestion;
			CanThePumpRunBackwardsQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(
				pumpCanRunBackwardsQuestion);
			if (CanThePumpRunBackwardsQuestionViewModel != null)
			{
				CanThePumpRunBackwardsQuestionViewModel.SelectedValue = coordinator.CanThePumpRunBackwards;
				CanThePumpRunBackwardsQuestionViewModel.PropertyChanged
					+= CanThePumpRunBackwardsQuestionViewModelOnPropertyChanged;
			}
		}
		#endregion

		#region Private Methods
		private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the manual-clean I/O block and the cleaning-configuration block are relayed
			// from content-service events.
			if (Equals(e.PropertyName, nameof(_contentService.ManualCleanIoContent)))
				RaisePropertyChanged(nameof(ManualCleanIoContentViewModel));

			if (Equals(e.PropertyName, nameof(_contentService.PumpCleaningConfigurationContent)))
				RaisePropertyChanged(nameof(PumpCleaningConfigurationContentViewModel));
		}

		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The coordinator flag is exposed under a different name:
			// CanThePumpRunBackwardsQuestionApplicable becomes
			// CanThePumpRunBackwardsQuestionVisible.
			if (Equals(e.PropertyName, nameof(_coordinator.CanThePumpRunBackwardsQuestionApplicable)))
				RaisePropertyChanged(nameof(CanThePumpRunBackwardsQuestionVisible));

			if (CanThePumpRunBackwardsQuestionViewModel != null && Equals(e.PropertyName, nameof(_coordinator.CanThePumpRunBackwards)))
			{
				// The value is copied without comparing first. If setting it raises SelectedValue,
				// CanThePumpRunBackwardsQuestionViewModelOnPropertyChanged writes the same value
				// back to the coordinator.
				CanThePumpRunBackwardsQuestionViewModel.SelectedValue = _coordinator.CanThePumpRunBackwards;
			}

			// PumpCleanSetupApplicable surfaces as SetupParametersVisible, and
			// CleaningConfigurationSetupApplicable as CleaningConfigurationVisible.
			if (Equals(e.PropertyName, nameof(_coordinator.PumpCleanSetupApplicable)))
				RaisePropertyChanged(nameof(SetupParametersVisible));

			if (Equals(e.PropertyName, nameof(_coordinator.CleaningConfigurationSetupApplicable)))
				RaisePropertyChanged(nameof(CleaningConfigurationVisible));
		}
		#endregion

		#region Properties
		public IMultipleChoiceQuestionViewModel CleaningRequiredQuestionViewModel { get; }

		public bool CanThePumpRunBackwardsQuestionVisible => _coordinator.CanThePumpRunBackwardsQuestionApplicable;

		public IMultipleChoiceQuestionViewModel CanThePumpRunBackwardsQuestionViewModel { get; }

		public bool SetupParametersVisible => _coordinator.PumpCleanSetupApplicable;

		public IIoParameterContentViewModel ManualCleanIoContentViewModel
		{
			get
			{
				// I/O content goes through the I/O helper because it maps to
				// IIoParameterContentViewModel rather than the plain parameter view model.
				return GetIoParameterContentViewModel(() =>
				{
					var toPumpSettingModel = _contentService.ManualCleanIoContent;
					return toPumpSettingModel;
				});
			}
		}

		public IParameterContentViewModel AutoCleaningModeContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var autoCleanSettingModel = _contentService.AutoCleaningModeContent;
					return autoCleanSettingModel;
				});
			}
		}

		public bool CleaningConfigurationVisible => _coordinator.CleaningConfigurationSetupApplicable;

		public IParameterContentViewModel PumpCleaningConfigurationContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var pumpCleanConfigurationModel = _contentService.PumpCleaningConfigurationContent;
					return pumpCleanConfigurationModel;
				});
			}
		}

		/// <summary>
		/// Unlike the other content properties, this one maps directly and then sets the image
		/// width to 1200 on the freshly mapped view model each time it is read.
		/// </summary>
		public IImageContentViewModel CleaningImageContentViewModel
		{
			get
			{
				var imageContent = _contentService.CleaningProfileImageContent;
				var viewModel = _mapper.Map<IImageContentViewModel>(imageContent);
				viewModel.SetImageWidth(1200);
				return viewModel;
			}
		}

		public IParameterContentViewModel CleaningPhaseOneContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.CleaningPhaseOneContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel CleaningPhaseTwoContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.CleaningPhaseTwoContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel CleaningPhaseThreeContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.CleaningPhaseThreeContent;
					return model;
				});
			}
		}

		public IParameterContentViewModel MonitoringContentViewModel
		{
			get
			{
				return GetParameterContentViewModel(() =>
				{
					var model = _contentService.MonitoringContent;
					return model;
				});
			}
		}
		#endregion

		#region Events
		private void CanThePumpRunBackwardsQuestionViewModelOnPropertyChanged(
			object sender,
			PropertyChangedEventArgs e)
		{
			if (object.Equals(e.PropertyName, nameof(CanThePumpRunBackwardsQuestionViewModel.SelectedValue)))
			{
				// Only SelectedValue changes reach the coordinator; other property events from the
				// question are ignored.
				_coordinator.CanThePumpRunBackwards = CanThePumpRunBackwardsQuestionViewModel.SelectedValue;
			}
		}

		private void CleaningRequiredQuestionViewModelOnPropertyChanged(
			object sender, 
			PropertyChangedEventArgs e)
		{
			if (object.Equals(e.PropertyName, nameof(CleaningRequiredQuestionViewModel.SelectedValue)))
			{
				// Pushes the cleaning-required answer into the coordinator; later coordinator
				// changes to IsPumpCleaningRequired are not reflected back into this question.
				_coordinator.IsPumpCleaningRequired = CleaningRequiredQuestionViewModel.SelectedValue;
			}
		}
		#endregion

		#region Private Functions
		private IIoParameterContentViewModel GetIoParameterContentViewModel(
			System.Func<IIoParameterContentModel> func)
		{
			// Evaluates the selector at call time, so the mapped view model reflects the content
			// service's current I/O model.
			var model = func.Invoke();
			var viewModel = _mapper.Map<IIoParameterContentViewModel>(model);

			return viewModel;
		}

		private IParameterContentViewModel GetParameterContentViewModel(
			System.Func<IParameterContentModel> func)
		{
			var model = func.Invoke();
			var viewModel = _mapper.Map<IParameterContentViewModel>(model);

			return viewModel;
		}
		#endregion
	}
}
