/*
 * Backs a guided-setup page. Visibility flags are read live from the coordinator, and content view
 * models are mapped from the content service by AutoMapper on every property read. Three
 * multiple-choice questions are mapped once in the constructor, seeded from coordinator values,
 * and push each SelectedValue change back to the coordinator. Two property-changed handlers turn
 * coordinator and content-service change names into notifications for this page's own properties,
 * so bindings re-read and re-map. Two of the questions are also updated from the coordinator when
 * their matching values change there.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
	public sealed class HandOffAutoPageViewModel : PageViewModelBase
	{
		/// <summary>
		/// Holds the answers behind the three questions and the *SetupApplicable flags that every
		/// visibility property below reads.
		/// </summary>
		private readonly IHandOffAutoSetupCoordinator _coordinator;
		/// <summary>
		/// Supplies the three question models and all content models, and
		/// ContentServiceOnPropertyChanged relays its change notifications.
		/// </summary>
		private readonly IHandOffAutoSetupContentService _contentService;
		private readonly IMapper _mapper;

		public HandOffAutoPageViewModel(
			IPageViewModelAggregateService aggregateService,
			IHandOffAutoSetupCoordinator coordinator,
			IHandOffAutoSetupContentService contentService,
			IMapper mapper)
			: base(aggregateService)
		{
			_coordinator = coordinator;
			_contentService = contentService;
			_mapper = mapper;

			// These handlers only re-raise notifications or, for two questions, check for null
			// first. They therefore tolerate firing before the question properties below are
			// assigned.
			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
			_contentService.PropertyChanged += ContentServiceOnPropertyChanged;

			IMultipleChoiceQuestionModel handModeTimeoutQuestion = _contentService.HandModeTimeoutQuestion;
			HandModeTimeoutQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(handModeTimeoutQuestion);
			// The mapper may return null for a question, so the question is neither seeded nor
			// wired. The coordinator handler checks for null before assigning SelectedValue on two
			// of these questions.
			if (HandModeTimeoutQuestionViewModel != null)
			{
				// Seeding runs before the PropertyChanged subscription on the next line, so the
				// initial value is not written back to the coordinator.
				HandModeTimeoutQuestionViewModel.SelectedValue = coordinator.HandModeSelectionAutomaticallyTimesOut;
				HandModeTimeoutQuestionViewModel.PropertyChanged += HandModeTimeoutQuestionContentOnPropertyChanged;
			}

			IMultipleChoiceQuestionModel controlWordWatchdogQuestion = _contentService.WatchdogRequiredQuestion;
			ControlWordWatchdogRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(controlWordWatchdogQuestion);
			if (ControlWordWatchdogRequiredQuestionViewModel != null)
			{
				ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = coordinator.IsControlWordWatchdogRequired;
				ControlWordWatchdogRequiredQuestionViewModel.PropertyChanged += ControlWordWatchdogQuestionOnPropertyChanged;
			}

			IMultipleChoiceQuestionModel powerUpInAutoQuestion = _contentService.PowerUpInAutoQuestion;
			PowerUpInAutoQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(powerUpInAutoQuestion);
			if (PowerUpInAutoQuestionViewModel != null)
			{
				PowerUpInAutoQuestionViewModel.SelectedValue = coordinator.IsPowerUpInAutoRequired;
				PowerUpInAutoQuestionViewModel.PropertyChanged += PowerUpInAutoQuestionOnPropertyChanged;
			}
		}

		/// <summary>
		/// Each read calls the content service and runs the mapper again. A binding that re-reads
		/// after RaisePropertyChanged therefore gets a view model built from the current content
		/// model.
		/// </summary>
		public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

		public IParameterContentViewModel SwitchingSelectionViewModel => GetParameterContentViewModel(() => _contentService.SwitchingSelection);

		/// <summary>
		/// This is a pass-through with no cached value. CoordinatorOnPropertyChanged has to raise
		/// the change for bindings to update.
		/// </summary>
		public bool TerminalConfigurationIoVisible => _coordinator.TerminalIoSetupApplicable;

		public bool KeypadConfigurationVisible => _coordinator.KeypadSetupApplicable;

		public IIoParameterContentViewModel TerminalConfigurationIoContent => GetIoParameterContentViewModel(() => _contentService.HandAndAutoTerminalIo);

		public IMultipleChoiceQuestionViewModel PowerUpInAutoQuestionViewModel { get; }

		public bool RemoteControlInterfacesVisible => _coordinator.RemoteControlInterfacesSetupApplicable;

		public bool RemoteControlContentViewModelVisible => _coordinator.WatchdogControlSetupApplicable;

		public IParameterContentViewModel RemoteControlContentViewModel => GetParameterContentViewModel(() => _contentService.RemoteControlContent);

		/// <summary>
		/// This maps to IParameterInformationContentViewModel, not IParameterContentViewModel,
		/// although the input type is the same IParameterContentModel.
		/// </summary>
		public IParameterInformationContentViewModel CsaParameterContent => GetParameterInformationContentViewModel(() => _contentService.CsaContent);

		public IMultipleChoiceQuestionViewModel ControlWordWatchdogRequiredQuestionViewModel { get; }

		public IParameterContentViewModel HandReferencesParameterContent => GetParameterContentViewModel(() => _contentService.HandReferencesContent);

		public IMultipleChoiceQuestionViewModel HandModeTimeoutQuestionViewModel { get; }

		public bool HandModeDigitalConfigurationVisible => _coordinator.HandModeDigitalSetupApplicable;

		public IParameterContentViewModel HandModeDigitalContentViewModel => GetParameterContentViewModel(() => _contentService.HandModeDigitalContent);

		public bool HandModeAnalogConfigurationVisible => _coordinator.HandModeAnalogSetupApplicable;

		public IIoParameterContentViewModel HandModeAnalogInputIoContent => GetIoParameterContentViewModel(() => _contentService.HandModeAnalogInputIo);

		public IParameterContentViewModel HandModeAnalogInputModeContentViewModel => GetParameterContentViewModel(() => _contentService.HandModeAnalogInputIoModeContent);

		public bool HandModeTimeoutControlVisible => _coordinator.HandModeTimeoutSetupApplicable;

		public IParameterContentViewModel HandModeTimeoutParameterContent => GetParameterContentViewModel(() => _contentService.HandModeTimeoutContent);

		/// <summary>
		/// The lambda delays reading the content-service property until the getter runs. Each read
		/// therefore maps whatever model the service holds at that moment.
		/// </summary>
		private IParameterInformationContentViewModel GetParameterInformationContentViewModel(Func<IParameterContentModel> func)
		{
			var content = func.Invoke();
			return _mapper.Map<IParameterInformationContentViewModel>(content);
		}

		private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
		{
			var content = func.Invoke();
			return _mapper.Map<IParameterContentViewModel>(content);
		}

		private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
		{
			var content = func.Invoke();
			return _mapper.Map<IIoParameterContentViewModel>(content);
		}

		/// <summary>
		/// This handler is subscribed only when the question view model is non-null, so the
		/// property read here cannot see null. Changes to any property other than SelectedValue are
		/// ignored.
		/// </summary>
		private void HandModeTimeoutQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
			{
				_coordinator.HandModeSelectionAutomaticallyTimesOut = HandModeTimeoutQuestionViewModel.SelectedValue;
			}
		}

		private void ControlWordWatchdogQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
			{
				_coordinator.IsControlWordWatchdogRequired = ControlWordWatchdogRequiredQuestionViewModel.SelectedValue;
			}
		}

		private void PowerUpInAutoQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
			{
				_coordinator.IsPowerUpInAutoRequired = PowerUpInAutoQuestionViewModel.SelectedValue;
			}
		}

		/// <summary>
		/// Each check is a separate if, not else-if, and nameof(_coordinator.X) yields the bare
		/// name "X". For example, a TerminalIoSetupApplicable change raises
		/// TerminalConfigurationIoVisible, and bindings then re-read it through the pass-through
		/// getter.
		/// </summary>
		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(_coordinator.TerminalIoSetupApplicable)))
			{
				RaisePropertyChanged(nameof(TerminalConfigurationIoVisible));
			}

			if (Equals(e.PropertyName, nameof(_coordinator.KeypadSetupApplicable)))
			{
				RaisePropertyChanged(nameof(KeypadConfigurationVisible));
			}

			if (Equals(e.PropertyName, nameof(_coordinator.RemoteControlInterfacesSetupApplicable)))
			{
				RaisePropertyChanged(nameof(RemoteControlInterfacesVisible));
			}

			if (Equals(e.PropertyName, nameof(_coordinator.WatchdogControlSetupApplicable)))
			{
				RaisePropertyChanged(nameof(RemoteControlContentViewModelVisible));
			}

			if (Equals(e.PropertyName, nameof(_coordinator.HandModeDigitalSetupApplicable)))
			{
				RaisePropertyChanged(nameof(HandModeDigitalConfigurationVisible));
			}

			if (Equals(e.PropertyName, nameof(_coordinator.HandModeAnalogSetupApplicable)))
			{
				RaisePropertyChanged(nameof(HandModeAnalogConfigurationVisible));
			}

			if (Equals(e.PropertyName, nameof(_coordinator.HandModeTimeoutSetupApplicable)))
			{
				RaisePropertyChanged(nameof(HandModeTimeoutControlVisible));
			}

			// This pushes coordinator changes back into the question, so the displayed answer
			// follows values set elsewhere. HandModeSelectionAutomaticallyTimesOut has no such
			// block, so that question only writes to the coordinator.
			if (ControlWordWatchdogRequiredQuestionViewModel != null && Equals(e.PropertyName, nameof(_coordinator.IsControlWordWatchdogRequired)))
			{
				ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = _coordinator.IsControlWordWatchdogRequired;
			}

			if (PowerUpInAutoQuestionViewModel != null && Equals(e.PropertyName, nameof(_coordinator.IsPowerUpInAutoRequired)))
			{
				PowerUpInAutoQuestionViewModel.SelectedValue = _coordinator.IsPowerUpInAutoRequired;
			}
		}

		/// <summary>
		/// Only three content names are relayed. For example, a HandAndAutoTerminalIo change raises
		/// TerminalConfigurationIoContent, whose getter then maps the new model. The other content
		/// properties are mapped on read but get no notification from this handler.
		/// </summary>
		private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(_contentService.HandAndAutoTerminalIo)))
			{
				RaisePropertyChanged(nameof(TerminalConfigurationIoContent));
			}

			if (Equals(e.PropertyName, nameof(IHandOffAutoSetupContentService.HandReferencesContent)))
			{
				RaisePropertyChanged(nameof(HandReferencesParameterContent));
			}

			if (Equals(e.PropertyName, nameof(IHandOffAutoSetupContentService.HandModeAnalogInputIoModeContent)))
			{
				RaisePropertyChanged(nameof(HandModeAnalogInputModeContentViewModel));
			}
		}
	}
}
