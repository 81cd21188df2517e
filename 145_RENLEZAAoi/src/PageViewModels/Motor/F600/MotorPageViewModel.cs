/*
 * Drives the F600 motor page by passing drive mode and motor type lists and selections straight
 * through to a selection service. It adds a thermal protection question that is mapped once and
 * seeded from the thermal coordinator, and the question's answers are written into that
 * coordinator. The motor setup coordinator is used only for its change notifications, which are
 * re-raised under the same property names. Other content is mapped from the content service on
 * each get. Only the thermal protection I/O content is refreshed by a content service
 * notification.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.Motor;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.F600;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Content.ParameterInformation;
using FenveZa.Common.Devices;
using RENLEZA.Motors;
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.PageViewModels.Motor.F600
{
    /// <summary>
    /// Sealed page view model whose only stored state is the thermal protection question view
    /// model.
    /// </summary>
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Owns the drive mode and motor type lists and the current selections; this page reads and
        /// writes them directly.
        /// </summary>
        private readonly IMotorSelectionService<DriveModes, MotorType> _selectionService;
        /// <summary>
        /// Holds the thermal protection flag and whether its configuration applies, and receives
        /// answers from the question.
        /// </summary>
        private readonly IMotorThermalProtectionSetupCoordinator _thermalCoordinator;
        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;
        
        public MotorPageViewModel(IPageViewModelAggregateService aggregateService,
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
            // The coordinator is not stored; only its notifications are needed to tell the view
            // when selections or lists change.
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _thermalCoordinator.PropertyChanged += ThermalCoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            var thermalProtectionQuestion = _contentService.ThermalProtectionQuestion;
            // Stored once so the handler below stays attached to the bound instance; a null
            // mapping leaves the question unseeded and unsubscribed.
            ThermalProtectionQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(thermalProtectionQuestion);
            if (ThermalProtectionQuestionViewModel != null)
            {
                // Seeded before subscribing so the initial value is not written back to the
                // thermal coordinator.
                ThermalProtectionQuestionViewModel.SelectedValue = _thermalCoordinator.IsThermalProtectionRequired;
                ThermalProtectionQuestionViewModel.PropertyChanged += ThermalProtectionQuestionViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Writes the answer into the thermal coordinator when SelectedValue changes; other
        /// property names are ignored.
        /// </summary>
        private void ThermalProtectionQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _thermalCoordinator.IsThermalProtectionRequired = ThermalProtectionQuestionViewModel.SelectedValue;
            }
        }

        public IParameterContentViewModel AdditionalParametersContentViewModel
        {
            get {
                // Maps ControlConfigurationContent on each read; no notification for it is
                // relayed.
                return GetParameterContentViewModel(
                    () => _contentService.ControlConfigurationContent);
            }
        }

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes
        {
            // Returns the service's own collection, so items added or removed reach the view
            // through the collection's notifications, and a replaced collection is announced
            // through the coordinator's "ItemsDriveModes".
            get { return _selectionService.ItemsDriveModes; }
        }

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes
        {
            get { return _selectionService.ItemsMotorTypes; }
        }

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get { return _selectionService.SelectedDriveMode; }
            // The setter goes straight to the selection service; the view is told of the new value
            // when the coordinator raises "SelectedDriveMode".
            set { _selectionService.SelectedDriveMode = value; }
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get { return _selectionService.SelectedMotorType; }
            set { _selectionService.SelectedMotorType = value; }
        }

        public IMultipleChoiceQuestionViewModel ThermalProtectionQuestionViewModel { get; private set; }

        public IIoParameterContentViewModel ThermalProtectionIoContentViewModel
        {
            get {
                // Re-read by the view when the content service raises
                // "ThermalProtectionIoContent".
                return GetIoParameterContentViewModel(
                    () => _contentService.ThermalProtectionIoContent);
            }
        }

        public bool ThermalProtectionConfigurationVisible
        {
            // Passes the thermal coordinator's applicability through; its change is relayed as
            // "ThermalProtectionConfigurationVisible".
            get { return _thermalCoordinator.ThermalProtectionConfigurationApplicable; }
        }

        public IParameterContentViewModel NameplateParametersContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(
                    () => _contentService.NameplateParametersContent);
            }
        }

        private IIoParameterContentViewModel GetIoParameterContentViewModel(
            System.Func<IIoParameterContentModel> func)
        {
            // The model is fetched when the getter runs, so the current content service value is
            // used.
            var model = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(model);
        }

        private IParameterContentViewModel GetParameterContentViewModel(
            System.Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        /// <summary>
        /// Page and coordinator share property names, so each notification is re-raised unchanged.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedDriveMode")
                RaisePropertyChanged("SelectedDriveMode");
            if (e.PropertyName == "SelectedMotorType")
                RaisePropertyChanged("SelectedMotorType");
            if (e.PropertyName == "ItemsDriveModes")
                RaisePropertyChanged("ItemsDriveModes");
            if (e.PropertyName == "ItemsMotorTypes")
                RaisePropertyChanged("ItemsMotorTypes");
        }

        private void ThermalCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ThermalProtectionConfigurationApplicable")
            {
                RaisePropertyChanged("ThermalProtectionConfigurationVisible");
            }
        }

        /// <summary>
        /// Only the thermal protection I/O content is relayed from the content service.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ThermalProtectionIoContent")
            {
                RaisePropertyChanged("ThermalProtectionIoContentViewModel");
            }
        }
    }
}
