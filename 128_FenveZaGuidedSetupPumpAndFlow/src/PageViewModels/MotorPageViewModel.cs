/*
 * Backs the motor setup page. Drive-mode and motor-type lists and selections pass straight through
 * to the selection service, and content view models are mapped from the content service on each
 * read. One thermal-protection question is mapped once and writes its SelectedValue into the
 * thermal coordinator. Three handlers turn notifications from the motor coordinator, the thermal
 * coordinator and the content service into notifications for this page's own properties.
 */
using System;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.MotorSetup;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using RENLEZA.Motors;
using System.Collections.ObjectModel;
using AutoMapper;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
	public sealed class MotorPageViewModel : PageViewModelBase
	{
		/// <summary>
		/// Owns the lists and current selections. This class stores none of them, so every related
		/// getter and setter goes straight to this service.
		/// </summary>
		private readonly IMotorSelectionService<DriveModes, MotorType> _selectionService;
		private readonly IMotorThermalProtectionSetupCoordinator _thermalCoordinator;
		private readonly IMotorSetupContentService _contentService;
		private readonly IMapper _mapper;

		public MotorPageViewModel(
			IPageViewModelAggregateService aggregateService,
			IMotorSelectionService<DriveModes, MotorType> selectionService,
			IMotorSetupCoordinator coordinator,
			IMotorThermalProtectionSetupCoordinator thermalCoordinator,
			IMotorSetupContentService contentService,
			IMapper mapper)
			: base(aggregateService)
		{
			_selectionService = selectionService;
			_thermalCoordinator = thermalCoordinator;
			_contentService = contentService;
			_mapper = mapper;

			// The motor setup coordinator is not kept in a field. It is used only for its
			// PropertyChanged event, which CoordinatorOnPropertyChanged relays.
			coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
			_thermalCoordinator.PropertyChanged += ThermalCoordinatorOnPropertyChanged;
			_contentService.PropertyChanged += ContentServiceOnPropertyChanged;

			IMultipleChoiceQuestionModel thermalProtectionQuestion = _contentService.ThermalProtectionQuestion;
			ThermalProtectionQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(thermalProtectionQuestion);
			if (ThermalProtectionQuestionViewModel != null)
			{
				// The question is seeded before subscribing, so setting the initial value does not
				// write back into the thermal coordinator. Nothing in this class copies later
				// changes of IsThermalProtectionRequired into the question.
				ThermalProtectionQuestionViewModel.SelectedValue = _thermalCoordinator.IsThermalProtectionRequired;
				ThermalProtectionQuestionViewModel.PropertyChanged += ThermalProtectionQuestionViewModelOnPropertyChanged;
			}
		}

		/// <summary>
		/// This handler is subscribed only when the mapped question view model is non-null, so the
		/// property read here cannot be null. Changes to any property other than SelectedValue are
		/// ignored.
		/// </summary>
		private void ThermalProtectionQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
			{
				_thermalCoordinator.IsThermalProtectionRequired = ThermalProtectionQuestionViewModel.SelectedValue;
			}
		}

		public IParameterContentViewModel AdditionalParametersContentViewModel => GetParameterContentViewModel(() => _contentService.ControlConfigurationContent);

		/// <summary>
		/// Returns the service's collection reference, so additions and removals reach bindings
		/// through the collection's own notifications. If the collection is replaced, the page
		/// needs the ItemsDriveModes notification from CoordinatorOnPropertyChanged.
		/// </summary>
		public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes => _selectionService.ItemsDriveModes;

		public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes => _selectionService.ItemsMotorTypes;

		/// <summary>
		/// The setter raises nothing itself. The SelectedDriveMode notification for this page comes
		/// only from CoordinatorOnPropertyChanged.
		/// </summary>
		public EnumComboItemDataModel<DriveModes> SelectedDriveMode
		{
			get => _selectionService.SelectedDriveMode;
			set => _selectionService.SelectedDriveMode = value;
		}

		public EnumComboItemDataModel<MotorType> SelectedMotorType
		{
			get => _selectionService.SelectedMotorType;
			set => _selectionService.SelectedMotorType = value;
		}

		public IMultipleChoiceQuestionViewModel ThermalProtectionQuestionViewModel { get; }

		public IIoParameterContentViewModel ThermalProtectionIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.ThermalProtectionIoContent);

		/// <summary>
		/// Read live from the thermal coordinator. ThermalCoordinatorOnPropertyChanged raises this
		/// name when ThermalProtectionConfigurationApplicable changes.
		/// </summary>
		public bool ThermalProtectionConfigurationVisible => _thermalCoordinator.ThermalProtectionConfigurationApplicable;

		public IParameterContentViewModel NameplateParametersContentViewModel => GetParameterContentViewModel(() => _contentService.NameplateParametersContent);

		/// <summary>
		/// Runs the content lambda and the mapper on every call, so each property read maps the
		/// service's current model.
		/// </summary>
		private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
		{
			var content = func.Invoke();
			return _mapper.Map<IIoParameterContentViewModel>(content);
		}

		private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
		{
			var content = func.Invoke();
			return _mapper.Map<IParameterContentViewModel>(content);
		}

		/// <summary>
		/// Matches the motor coordinator's change names against member names of the selection
		/// service interface. Because nameof yields only the bare name, such as
		/// "SelectedDriveMode", a coordinator event with that name raises SelectedDriveMode here.
		/// The binding then re-reads the value from the selection service.
		/// </summary>
		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IMotorSelectionService<DriveModes, MotorType>.SelectedDriveMode))
			{
				RaisePropertyChanged(nameof(SelectedDriveMode));
			}

			if (e.PropertyName == nameof(IMotorSelectionService<DriveModes, MotorType>.SelectedMotorType))
			{
				RaisePropertyChanged(nameof(SelectedMotorType));
			}

			if (e.PropertyName == nameof(IMotorSelectionService<DriveModes, MotorType>.ItemsDriveModes))
			{
				RaisePropertyChanged(nameof(ItemsDriveModes));
			}

			if (e.PropertyName == nameof(IMotorSelectionService<DriveModes, MotorType>.ItemsMotorTypes))
			{
				RaisePropertyChanged(nameof(ItemsMotorTypes));
			}
		}

		private void ThermalCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IMotorThermalProtectionSetupCoordinator.ThermalProtectionConfigurationApplicable))
			{
				RaisePropertyChanged(nameof(ThermalProtectionConfigurationVisible));
			}
		}

		/// <summary>
		/// Only ThermalProtectionIoContent is relayed. NameplateParametersContent and
		/// ControlConfigurationContent are mapped on read but get no notification from this
		/// handler.
		/// </summary>
		private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IMotorSetupContentService.ThermalProtectionIoContent))
			{
				RaisePropertyChanged(nameof(ThermalProtectionIoContentViewModel));
			}
		}
	}
}
