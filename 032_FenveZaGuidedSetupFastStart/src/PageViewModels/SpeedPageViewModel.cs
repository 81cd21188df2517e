/*
 * Exposes the speed page's content and visibility flags, drawn from a speed setup coordinator, a
 * control setup coordinator and a speed content service. The constructor subscribes to all three.
 * Each handler turns a known property name into a change notice for this page's matching property.
 * Content properties are mapped again on each read, so raising a notice is enough for bound views
 * to pick up rebuilt content. No state is kept besides the injected services.
 */
using AutoMapper;
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels
{
    /// <summary>
    /// View model representing the Page for Speed Setup.
    /// </summary>
    public class SpeedPageViewModel : PageViewModelBase
    {
        private readonly ISpeedSetupCoordinator _coordinator;
        private readonly ISpeedSetupContentService _contentService;
        /// <summary>
        /// Jog and speed reference visibility come from this coordinator, the same interface the
        /// control page uses for its answers, not from the speed coordinator.
        /// </summary>
        private readonly IControlSetupCoordinator _controlSetupCoordinator;
        private readonly IMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService"> Page view model aggregate service </param>
        /// <param name="coordinator"> Speed setup coordinator </param>
        /// <param name="contentService"> Speed setup content service </param>
        /// <param name="controlSetupCoordinator"> Control setup coordinator </param>
        /// <param name="mapper"> Automapper </param>
        public SpeedPageViewModel(IPageViewModelAggregateService aggregateService, ISpeedSetupCoordinator coordinator,
            ISpeedSetupContentService contentService, IControlSetupCoordinator controlSetupCoordinator, IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _controlSetupCoordinator = controlSetupCoordinator;
            _mapper = mapper;

            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            // The subscription uses the constructor parameter, which is the same object just
            // stored in _controlSetupCoordinator.
            controlSetupCoordinator.PropertyChanged += ControlSetupCoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// When the service is SpeedSetupContentService, a SpeedReferenceModels change on the
        /// control setup coordinator arrives here as SpeedReferencesContent. Acceleration, jog and
        /// speed limit content raise no notice through this path.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ISpeedSetupContentService.SpeedReferencesContent)))
            {
                RaisePropertyChanged(nameof(SpeedReferencesContentViewModel));
            }
        }

        /// <summary>
        /// Relays both flags under the same names. Any other control coordinator property is
        /// ignored here.
        /// </summary>
        private void ControlSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IControlSetupCoordinator.SpeedReferenceSetupApplicable)))
            {
                RaisePropertyChanged(nameof(SpeedReferenceSetupApplicable));
            }
            if (Equals(e.PropertyName, nameof(IControlSetupCoordinator.JogSetupApplicable)))
            {
                RaisePropertyChanged(nameof(JogSetupApplicable));
            }
        }

        /// <summary>
        /// The coordinator's SpeedLimitConfigurationApplicable is raised under this page's name
        /// SpeedLimitSetupApplicable, so the name checked differs from the one raised.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ISpeedSetupCoordinator.SpeedLimitConfigurationApplicable)))
            {
                RaisePropertyChanged(nameof(SpeedLimitSetupApplicable));
            }
        }

        #region View Models

        /// <summary>
        /// Acceleration Content view model
        /// </summary>
        public IParameterContentViewModel AccelerationContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.AccelerationContent;
        });
        
        /// <summary>
        /// Speed reference setup applicable
        /// </summary>
        public bool SpeedReferenceSetupApplicable => _controlSetupCoordinator.SpeedReferenceSetupApplicable;

        /// <summary>
        /// Speed references content view model
        /// </summary>
        public IParameterContentViewModel SpeedReferencesContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.SpeedReferencesContent;
        });

        /// <summary>
        /// Setup applicable 
        /// </summary>
        public bool JogSetupApplicable => _controlSetupCoordinator.JogSetupApplicable;

        /// <summary>
        /// Jog content view model
        /// </summary>
        public IParameterContentViewModel JogContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.JogContent;
        });


        /// <summary>
        /// Setup applicable
        /// </summary>
        public bool SpeedLimitSetupApplicable => _coordinator.SpeedLimitConfigurationApplicable;

        /// <summary>
        /// Speed limit  content view model
        /// </summary>
        public IParameterContentViewModel SpeedLimitContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.SpeedLimitContent;
        });

        #endregion

        #region Private Helpers

        /// <summary>
        /// Runs the accessor and maps its model into a content view model. All four content
        /// properties go through this on each get.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            var contentViewModel = _mapper.Map<IParameterContentViewModel>(model);
            return contentViewModel;
        }

        #endregion


    }
}
