/*
 * Backs the motor page, where drive mode and motor type are picked from lists owned by a motor
 * selection service. The lists and both selections pass straight through to that service, so this
 * view model holds no selection state itself. The coordinator is used only as a source of change
 * notifications, and each relevant one is re-raised under the same name so that bindings re-read
 * the pass-through properties. MotorTypeDisplayName is derived from the selected motor type. Two
 * content blocks are mapped from the content service on each read.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AutoMapper;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.HVAC.Services.ContentService.MotorSetup;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using RENLEZA.Motors;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public sealed class MotorPageViewModel : PageViewModelBase
    {
        #region Member variables

        private readonly IMotorSelectionService<DriveModes, MotorType> _selectionService;
        private readonly IMotorSetupContentService _contentService;
        private readonly IMapper _mapper;

        #endregion

        #region Constructor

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
            // The coordinator is not stored. Its only link to this view model is this
            // subscription, which makes the coordinator hold a reference to the page through the
            // handler.
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }
        
        #endregion

        #region Public binding properties

        public IParameterContentViewModel AdditionalParametersContentViewModel => GetParameterContentViewModel(() => _contentService.ControlConfigurationContent);

        public ObservableCollection<EnumComboItemDataModel<DriveModes>> ItemsDriveModes => _selectionService.ItemsDriveModes;

        public ObservableCollection<EnumComboItemDataModel<MotorType>> ItemsMotorTypes => _selectionService.ItemsMotorTypes;
        
        public EnumComboItemDataModel<DriveModes> SelectedDriveMode
        {
            get => _selectionService.SelectedDriveMode;
            // The value is written straight to the selection service and no notification is raised
            // here. A binding refresh for the drive mode comes only through
            // CoordinatorOnPropertyChanged.
            set => _selectionService.SelectedDriveMode = value;
        }

        public EnumComboItemDataModel<MotorType> SelectedMotorType
        {
            get => _selectionService.SelectedMotorType;
            set
            {
                _selectionService.SelectedMotorType = value;
                // The display name depends on the selected type, so it is re-announced on every
                // set made through this property.
                RaisePropertyChanged(nameof(MotorTypeDisplayName));
            }
        }

        /// <summary>
        /// For example, selecting SynchronousPermanentMagnet shows the fixed text
        /// "Permanent-Magnet", while any other type shows its combo item's Name.
        /// </summary>
        public string MotorTypeDisplayName => SelectedMotorType.Item == MotorType.SynchronousPermanentMagnet ? "Permanent-Magnet" : SelectedMotorType.Name;

        public IParameterContentViewModel NameplateParametersContentViewModel => GetParameterContentViewModel(() => _contentService.NameplateParametersContent);

        #endregion

        #region Private access methods

        /// <summary>
        /// Each call reads the content service at call time and maps the model into a new view
        /// model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            var viewModel = _mapper.Map<IParameterContentViewModel>(model);

            return viewModel;
        }
        
        #endregion
        
        #region Event /delegate handling

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are compared as literal strings and must match the coordinator's property
            // names exactly. Each match re-raises the same name on this view model, and those
            // names are also this class's own pass-through property names.
            if (e.PropertyName == "SelectedDriveMode")
            {
                RaisePropertyChanged(nameof(SelectedDriveMode));
            }

            if (e.PropertyName == "SelectedMotorType")
            {
                RaisePropertyChanged(nameof(SelectedMotorType));
            }

            // The list properties are re-announced too, so a binding picks up a replaced
            // collection instance from the selection service.
            if (e.PropertyName == "ItemsDriveModes")
            {
                RaisePropertyChanged(nameof(ItemsDriveModes));
            }

            if (e.PropertyName == "ItemsMotorTypes")
            {
                RaisePropertyChanged(nameof(ItemsMotorTypes));
            }
        }
        
        #endregion
    }
}
