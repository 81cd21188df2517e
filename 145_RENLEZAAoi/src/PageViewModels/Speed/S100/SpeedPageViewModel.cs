/*
 * Builds the S100 speed setup page from one content service and two coordinators. Content models
 * for acceleration, speed references, jog and speed limit are mapped through AutoMapper each time
 * their property is read. The show or hide flags are mirrored from the coordinators: speed
 * reference and jog come from the control setup coordinator, and speed limit comes from the speed
 * setup coordinator. Each of the three sources has its own handler, which re-raises the matching
 * page property so bindings re-read it.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Coordinators.S100;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.Services.ContentService.S100;
using RENLEZA.Aoi.ViewModels.Content;
using AutoMapper;
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.PageViewModels.Speed.S100
{
    /// <summary>
    /// The <see cref="SpeedPageViewModel"/> class represents the View Model for the Speed module Page View.
    /// </summary>
    public class SpeedPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Supplies only SpeedLimitConfigurationApplicable to this page.
        /// </summary>
        private readonly ISpeedSetupCoordinator _coordinator;
        private readonly ISpeedSetupContentService _contentService;
        /// <summary>
        /// A second coordinator, used only for the speed reference and jog visibility flags.
        /// </summary>
        private readonly IControlSetupCoordinator _controlSetupCoordinator;
        private readonly IMapper _mapper;

        public SpeedPageViewModel(IPageViewModelAggregateService aggregateService, 
            ISpeedSetupCoordinator coordinator, 
            ISpeedSetupContentService contentService,
            IControlSetupCoordinator controlSetupCoordinator,
            IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _controlSetupCoordinator = controlSetupCoordinator;
            _mapper = mapper;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;          
            // The parameter is used here, which is the same object as _controlSetupCoordinator.
            controlSetupCoordinator.PropertyChanged += ControlSetupCoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Only SpeedReferencesContent is forwarded; the other content properties are re-read only
        /// when the view fetches them again.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_contentService.SpeedReferencesContent)))
            {
                RaisePropertyChanged(nameof(SpeedReferencesContentViewModel));            
            }
        }

        /// <summary>
        /// Maps each control setup flag onto the page property of the same name.
        /// </summary>
        private void ControlSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_controlSetupCoordinator.SpeedReferenceSetupApplicable)))
            {
                RaisePropertyChanged(nameof(SpeedReferenceSetupApplicable));
            }

            if (Equals(e.PropertyName, nameof(_controlSetupCoordinator.JogSetupApplicable)))
            {
                RaisePropertyChanged(nameof(JogSetupApplicable));
            }
        }

        /// <summary>
        /// The coordinator's SpeedLimitConfigurationApplicable is re-raised under the page name
        /// SpeedLimitSetupApplicable.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_coordinator.SpeedLimitConfigurationApplicable)))
            {
                RaisePropertyChanged(nameof(SpeedLimitSetupApplicable));
            }
        }

        /// <summary>
        /// Exposes the AccelerationContent ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel AccelerationContentViewModel
        {
            get
            {
                // Maps on each read, so the view gets whatever AccelerationContent holds at that
                // moment.
                return GetParameterContentViewModel(() => _contentService.AccelerationContent);
            }
        }

        /// <summary>
        /// Indicator if Speed Reference will be shown in View. 
        /// </summary>
        public bool SpeedReferenceSetupApplicable
        {
            get
            {
                // Reads the control setup coordinator live, and the view is told to re-read it by
                // ControlSetupCoordinatorOnPropertyChanged.
                return _controlSetupCoordinator.SpeedReferenceSetupApplicable;
            }
        }

        /// <summary>
        /// Exposes the <see cref="IParameterContentViewModel"/> ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel SpeedReferencesContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.SpeedReferencesContent);
            }
        }

        /// <summary>
        /// Mirrors the control setup coordinator's JogSetupApplicable, and its change notification
        /// is forwarded in the control setup handler.
        /// </summary>
        public bool JogSetupApplicable
        {
            get
            {
                return _controlSetupCoordinator.JogSetupApplicable;
            }
        }

        /// <summary>
        /// Maps the content service's current JogContent on each read.
        /// </summary>
        public IParameterContentViewModel JogContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.JogContent);
            }
        }

        /// <summary>
        /// Indicator if Speed Limit will be shown in View. 
        /// </summary>
        public bool SpeedLimitSetupApplicable
        {
            get
            {
                // The page and coordinator names differ, and CoordinatorOnPropertyChanged bridges
                // the two.
                return _coordinator.SpeedLimitConfigurationApplicable;
            }
        }

        /// <summary>
        /// Exposes the SpeedLimitContent ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel SpeedLimitContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.SpeedLimitContent);
            }
        }

        /// <summary>
        /// The delegate defers reading the content-service property until the getter runs, and the
        /// model is then mapped to a parameter content view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
