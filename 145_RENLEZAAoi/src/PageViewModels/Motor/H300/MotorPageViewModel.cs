/*
 * Drives the H300 motor page by passing drive mode and motor type lists and selections straight
 * through to a selection service. The motor setup coordinator is used only for change
 * notifications, which are re-raised under the same names. Parameter content is mapped from the
 * content service on each get. No content service notifications are subscribed to, so mapped
 * content reaches the view only when a binding reads it again.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.Motor;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.H300;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Content.ParameterInformation;
using FenveZa.Common.Devices;
using RENLEZA.Motors;
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.PageViewModels.Motor.H300
{
    /// <summary>
    /// Sealed page view model with no state of its own beyond its services.
    /// </summary>
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Holds both lists and both current selections; the page's list and selection properties
        /// are direct views onto it.
        /// </summary>
        private readonly IMotorSelectionService<DriveModes, MotorType> _selectionService;
        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;
        
        public MotorPageViewModel(IPageViewModelAggregateService aggregateService,
            IMotorSelectionService<DriveModes, MotorType> selectionService,
            IMotorSetupCoordinator coordinator, 
            IMotorSetupContentService contentService, 
            IMapper mapper)
            : base(aggregateService)
        {
            _selectionService = selectionService;
            _contentService = contentService;
            _mapper = mapper;
            // Only the notifications are used; the coordinator itself is not kept.
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        public IParameterContentViewModel AdditionalParametersContentViewModel
        {
            get
            {
                // A new view model is mapped from ControlConfigurationContent on every read.
                return GetParameterContentViewModel(
                    () => _contentService.ControlConfigurationContent);
            }
        }

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes
        {
            // The service's collection is returned as is, so in-place item changes reach the view
            // through the collection itself.
            get { return _selectionService.ItemsDriveModes; }
        }

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes
        {
            get { return _selectionService.ItemsMotorTypes; }
        }

        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get { return _selectionService.SelectedDriveMode; }
            // Writes through to the service; the coordinator's "SelectedDriveMode" notification
            // tells the view of the result.
            set { _selectionService.SelectedDriveMode = value; }
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get { return _selectionService.SelectedMotorType; }
            set { _selectionService.SelectedMotorType = value; }
        }

        public IParameterContentViewModel NameplateParametersContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(
                    () => _contentService.NameplateParametersContent);
            }
        }

        private IParameterContentViewModel GetParameterContentViewModel(
            System.Func<IParameterContentModel> func)
        {
            // Invoked at call time so the content service's current model is mapped.
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        /// <summary>
        /// Names match one to one between coordinator and page, so each is re-raised unchanged.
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
    }
}
