/*
 * Supplies the start/stop page. It maps content-service models to parameter and I/O view models on
 * demand and exposes applicability and visibility flags straight from the coordinator. Two yes/no
 * questions, assist sleep threshold and level switches, are built once at construction. User
 * answers flow into the coordinator through the question handlers. Coordinator and content-service
 * events are turned into notifications on this class's own properties so bound views read them
 * again.
 */
using System;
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
	public sealed class StartStopPageViewModel : PageViewModelBase
	{
		private readonly IStartStopSetupCoordinator _coordinator;
		private readonly IStartStopSetupContentService _contentService;
		private readonly IMapper _mapper;

		public StartStopPageViewModel(IPageViewModelAggregateService aggregateService, IStartStopSetupCoordinator coordinator, IStartStopSetupContentService contentService, IMapper mapper) : base(aggregateService)
		{
			_coordinator = coordinator;
			_contentService = contentService;
			_mapper = mapper;

			// Handlers are attached before the questions exist. Neither handler touches the
			// question view models, so early events only raise notifications.
			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
			_contentService.PropertyChanged += ContentServiceOnPropertyChanged;

			var assistSleepThresholdQuestion = _contentService.AssistSleepThresholdQuestion;
			// A null mapping result leaves the question null and skips seeding and subscription.
			AssistSleepThresholdQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(assistSleepThresholdQuestion);
			if (AssistSleepThresholdQuestionViewModel != null)
			{
				// Set before the handler is attached, so this seed is not written back to the
				// coordinator.
				AssistSleepThresholdQuestionViewModel.SelectedValue = coordinator.IsAssistSleepThresholdRequired;
				AssistSleepThresholdQuestionViewModel.PropertyChanged += AssistSleepThresholdQuestionViewModelOnPropertyChanged;
			}

			var levelSwitchesQuestion = _contentService.LevelSwitchesQuestion;
			LevelSwitchesQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(levelSwitchesQuestion);
			if (LevelSwitchesQuestionViewModel != null)
			{
				LevelSwitchesQuestionViewModel.SelectedValue = coordinator.AreLevelSwitchesRequired;
				LevelSwitchesQuestionViewModel.PropertyChanged += LevelSwitchesQuestionViewModelOnPropertyChanged;
			}
		}

		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// nameof on the interface member gives only the bare member name, so the event must
			// carry exactly that string to match.
			if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.PipeFillingIoSetupApplicable)))
			{
				RaisePropertyChanged(nameof(PipeFillingIoSetupApplicable));
			}
			if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.LevelSwitchesConfigurationApplicable)))
			{
				// The coordinator's LevelSwitchesConfigurationApplicable surfaces here as
				// LevelSwitchesConfigurationVisible.
				RaisePropertyChanged(nameof(LevelSwitchesConfigurationVisible));
			}
			if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.AssistSleepThresholdSetupApplicable)))
			{
				RaisePropertyChanged(nameof(AssistSleepThresholdSetupApplicable));
			}
		}

		private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Four content blocks are relayed: pipe filling, pipe filling I/O, level switches I/O
			// and over-cycle. Title, wake-and-sleep, assist-sleep-threshold and level-switches
			// content change only when a binding reads them again.
			if (Equals(e.PropertyName, nameof(IStartStopSetupContentService.PipeFillingContent)))
			{
				RaisePropertyChanged(nameof(PipeFillingContentViewModel));
			}
			if (Equals(e.PropertyName, nameof(IStartStopSetupContentService.PipeFillingIoContent)))
			{
				RaisePropertyChanged(nameof(PipeFillingIoContentViewModel));
			}
			if (Equals(e.PropertyName, nameof(IStartStopSetupContentService.LevelSwitchesIoContent)))
			{
				RaisePropertyChanged(nameof(LevelSwitchesIoContentViewModel));
			}
			if (Equals(e.PropertyName, nameof(IStartStopSetupContentService.OverCycleContent)))
			{
				RaisePropertyChanged(nameof(OverCycleContentViewModel));
			}
		}

		/// <summary>
		/// Each expression-bodied content property maps again on every read; nothing is cached.
		/// </summary>
		public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);
		public IParameterContentViewModel WakeAndSleepContentViewModel => GetParameterContentViewModel(() => _contentService.WakeAndSleepContent);
		public IMultipleChoiceQuestionViewModel AssistSleepThresholdQuestionViewModel { get; }
		public bool AssistSleepThresholdSetupApplicable => _coordinator.AssistSleepThresholdSetupApplicable;
		public bool AssistSleepThresholdQuestionApplicable => _coordinator.AssistSleepThresholdQuestionApplicable;
		public IParameterContentViewModel AssistSleepThresholdContentViewModel => GetParameterContentViewModel(() => _contentService.AssistSleepThresholdContent);
		public IParameterContentViewModel PipeFillingContentViewModel => GetParameterContentViewModel(() => _contentService.PipeFillingContent);
		public bool PipeFillingIoSetupApplicable => _coordinator.PipeFillingIoSetupApplicable;
		public IIoParameterContentViewModel PipeFillingIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.PipeFillingIoContent);
		public IMultipleChoiceQuestionViewModel LevelSwitchesQuestionViewModel { get; }
		public bool LevelSwitchesConfigurationVisible => _coordinator.LevelSwitchesConfigurationApplicable;
		public IParameterContentViewModel LevelSwitchesContentViewModel => GetParameterContentViewModel(() => _contentService.LevelSwitchesContent);
		public IIoParameterContentViewModel LevelSwitchesIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.LevelSwitchesIoContent);
		public IParameterContentViewModel OverCycleContentViewModel => GetParameterContentViewModel(() => _contentService.OverCycleContent);

		private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
		{
			// The selector runs at call time, so the model reflects the content service's state at
			// the moment of the read.
			var txtObjContent = func.Invoke();
			return _mapper.Map<IParameterContentViewModel>(txtObjContent);
		}

		private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
		{
			var txtObjContent = func.Invoke();
			return _mapper.Map<IIoParameterContentViewModel>(txtObjContent);
		}

		private void LevelSwitchesQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Compared against the interface member name, so only SelectedValue changes reach the
			// coordinator.
			if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
			{
				_coordinator.AreLevelSwitchesRequired = LevelSwitchesQuestionViewModel.SelectedValue;
			}
		}

		private void AssistSleepThresholdQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
			{
				// Pushes the assist-sleep answer into the coordinator; coordinator changes to it
				// are not mirrored back into this question.
				_coordinator.IsAssistSleepThresholdRequired = AssistSleepThresholdQuestionViewModel.SelectedValue;
			}
		}
	}
}
