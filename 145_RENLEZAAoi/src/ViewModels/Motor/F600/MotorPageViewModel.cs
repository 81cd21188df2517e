/*
 * View model for the motor setup page. It exposes the selection service's drive mode and motor
 * type lists and selections, and maps content from the content service into view models through
 * AutoMapper. It relays property changes from the coordinator and the content service under its
 * own property names. The thermal protection question is built once in the constructor, and its
 * selected value is pushed to the coordinator.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.Motor.F600;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.F600;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.ViewModels.Content;
using FenveZa.Common.Devices;
using RENLEZA.Motors;

namespace RENLEZA.Aoi.ViewModels.Motor.F600
{
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        private readonly IMotorSelectionService<DriveModes, MotorType> _selectionService;
        private readonly IMotorSetupCoordinator _coordinator;
        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;

        public MotorPageViewModel(IPageViewModelAggregateService aggregateService,
            IMotorSelectionService<DriveModes, MotorType> selectionService, IMotorSetupCoordinator coordinator, IMotorSetupContentService contentService, IMapper mapper) : base(aggregateService)
        {
            _selectionService = selectionService;
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;

            // Both handlers translate source property names into this view model's names; bindings
            // see those changes only through them.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            var content = _contentService.ThermalProtectionQuestion;
            ThermalProtectionQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(content);
            // If the mapper returns null the constructor stops here: the question stays null, and
            // no selected value is seeded and no handler attached.
            if (ThermalProtectionQuestionViewModel == null) return;
            // Seeded from the coordinator before the handler is attached, so this first assignment
            // is not echoed back.
            ThermalProtectionQuestionViewModel.SelectedValue = coordinator.IsThermalProtectionRequired;
            ThermalProtectionQuestionViewModel.PropertyChanged += ThermalProtectionQuestionViewModelOnPropertyChanged;
        }

        private void ThermalProtectionQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedValue changes are forwarded, and they set the coordinator's
            // IsThermalProtectionRequired.
            if (Equals(e.PropertyName, "SelectedValue")) _coordinator.IsThermalProtectionRequired = ThermalProtectionQuestionViewModel.SelectedValue;
        }

        public IParameterContentViewModel AdditionalParametersContentViewModel
        {
            // Each read maps the current content again, so the result reflects the content service
            // at the time of the get.
            get { return GetParameterContentViewModel(() => _contentService.ControlConfigurationContent); }
        }

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes
        {
            get { return _selectionService.ItemsDriveModes; }
        }

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes
        {
            get { return _selectionService.ItemsMotorTypes; }
        }

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get { return _selectionService.SelectedDriveMode; }
            // Writes go straight to the selection service; this class raises SelectedDriveMode
            // only when the coordinator reports a change by that name.
            set { _selectionService.SelectedDriveMode = value; }
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get { return _selectionService.SelectedMotorType; }
            // The same holds for the motor type: a change notification comes only from the
            // coordinator's event.
            set { _selectionService.SelectedMotorType = value; }
        }

        public IMultipleChoiceQuestionViewModel ThermalProtectionQuestionViewModel { get; }

        public IIoParameterContentModel ThermalProtectionIoContentViewModel
        {
            // Unlike the other content properties, this one returns the content model itself,
            // without mapping.
            get { return GetIoParameterContentViewModel(() => _contentService.ThermalProtectionIoContent); }
        }

        public bool ThermalProtectionConfigurationVisible
        {
            get { return  _coordinator.ThermalProtectionConfigurationApplicable; }
        }

        public IParameterContentViewModel NameplateParametersContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.NameplateParametersContent); }
        }

        private IIoParameterContentModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            var content = func();
            return content;
        }

        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var content = func();
            return _mapper.Map<IParameterContentViewModel>(content);
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedDriveMode") RaisePropertyChanged("SelectedDriveMode");
            if (e.PropertyName == "SelectedMotorType") RaisePropertyChanged("SelectedMotorType");
            if (e.PropertyName == "ItemsDriveModes") RaisePropertyChanged("ItemsDriveModes");
            if (e.PropertyName == "ItemsMotorTypes") RaisePropertyChanged("ItemsMotorTypes");
            // The one renamed relay: the coordinator's applicability change is raised here as a
            // visibility change.
            if (e.PropertyName == "ThermalProtectionConfigurationApplicable")
                RaisePropertyChanged("ThermalProtectionConfigurationVisible");
        }

        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ThermalProtectionIoContent is relayed, raised as
            // ThermalProtectionIoContentViewModel so bindings read that getter again.
            if (e.PropertyName == "ThermalProtectionIoContent") RaisePropertyChanged("ThermalProtectionIoContentViewModel");
        }
    }
}
