/*
 * Presents the volume-and-flow step of the guided setup. Visibility flags come from an injected
 * coordinator, and content view models are mapped from a content service each time they are read.
 * Two multiple-choice questions are built in the constructor and seeded from the coordinator.
 * Every answer to either question is written to the coordinator, and for the stop-on-volume
 * question the coordinator's own changes are also copied back into the answer. A coordinator
 * PropertyChanged handler raises the page properties that depend on each changed coordinator
 * property, so bindings read them again.
 */
using System.ComponentModel;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Devices;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Linq;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using System.Windows.Media;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    public sealed class VolumeAndFlowPageViewModel : PageViewModelBase
    {
        private readonly IVolumeAndFlowCoordinator _coordinator;
        private readonly IVolumeAndFlowContentService _contentService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Only handed to the StatusList built for the monitoring indicators.
        /// </summary>
        private readonly IConnectDevice _connectDevice;

        public VolumeAndFlowPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IVolumeAndFlowCoordinator coordinator,
            IVolumeAndFlowContentService contentService,
            IMapper mapper,
            IConnectDevice connectDevice)
            : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            _connectDevice = connectDevice;

            //hook update events of coordinator to view and vice-versa
            _coordinator.PropertyChanged -= CoordinatorOnPropertyChanged;
            // While the handler is attached, the coordinator keeps a reference to this page view
            // model.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            //initialize cascading question viewmodels
            var titleAskQuestionModel = _contentService.TitleContentQuestion;
            // If the mapper returns null, the seeding and the subscription below are skipped, and
            // the question property stays null.
            TitleContentQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(titleAskQuestionModel);
            if (TitleContentQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so this assignment is not written back to
                // IsVolumeAndFlowRequired.
                TitleContentQuestionViewModel.SelectedValue = coordinator.IsVolumeAndFlowRequired;

                TitleContentQuestionViewModel.PropertyChanged -= TitleContentQuestionOnPropertyChanged;
                TitleContentQuestionViewModel.PropertyChanged += TitleContentQuestionOnPropertyChanged;
            }

            var stopOnVolumeAskQuestionModel = _contentService.StopOnVolumeQuestion;
            // Built the same way as the title question, each step guarded against a null mapping
            // result.
            StopOnVolumeThresholdRequiredQuestionViewModel =
                _mapper.Map<IMultipleChoiceQuestionViewModel>(stopOnVolumeAskQuestionModel);
            if (StopOnVolumeThresholdRequiredQuestionViewModel != null)
            {
                StopOnVolumeThresholdRequiredQuestionViewModel.SelectedValue =
                    coordinator.IsStopOnVolumeThresholdRequired;

                StopOnVolumeThresholdRequiredQuestionViewModel.PropertyChanged -=
                    StopOnVolumeThresholdQuestionOnPropertyChanged;
                // Once this is attached, the answer and IsStopOnVolumeThresholdRequired are linked
                // both ways; the reverse link is in CoordinatorOnPropertyChanged.
                StopOnVolumeThresholdRequiredQuestionViewModel.PropertyChanged +=
                    StopOnVolumeThresholdQuestionOnPropertyChanged;
            }
        }

        #region View Model Properties

        //TitleContentQuestionViewModel
        public IMultipleChoiceQuestionViewModel TitleContentQuestionViewModel { get; }

        private void TitleContentQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the name "SelectedValue" gets through; a null name and the question's other
            // properties are ignored.
            if (Equals(e.PropertyName, nameof(TitleContentQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsVolumeAndFlowRequired = TitleContentQuestionViewModel.SelectedValue;
            }
        }

        //StopOnVolumeThresholdRequiredQuestionViewModel
        public IMultipleChoiceQuestionViewModel StopOnVolumeThresholdRequiredQuestionViewModel { get; }

        private void StopOnVolumeThresholdQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same filter as the title handler; only the stop-on-volume answer updates
            // IsStopOnVolumeThresholdRequired.
            if (Equals(e.PropertyName, nameof(StopOnVolumeThresholdRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsStopOnVolumeThresholdRequired = StopOnVolumeThresholdRequiredQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Turns coordinator property names into page effects: most cases raise a page property
        /// whose getter reads the coordinator again or maps content again, and one case writes a
        /// value into a question instead. Names that are not listed, including null, do nothing.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IVolumeAndFlowCoordinator.VolumeAndFlowSetupApplicable):
                    RaisePropertyChanged(nameof(VolumeAndFlowViewModelVisible));
                    break;

                case nameof(IVolumeAndFlowCoordinator.StopOnVolumeThresholdSetupApplicable):
                    // The raised name differs from the coordinator's:
                    // StopOnVolumeThresholdSetupApplicable drives
                    // StopOnFlowThresholdViewModelVisible.
                    RaisePropertyChanged(nameof(StopOnFlowThresholdViewModelVisible));
                    break;

                // Setting SelectedValue here fires StopOnVolumeThresholdQuestionOnPropertyChanged,
                // which assigns the same value back to the coordinator; the exchange ends there
                // only if the coordinator raises no event when a property is set to its current
                // value.
                case nameof(IVolumeAndFlowCoordinator.IsStopOnVolumeThresholdRequired):
                    // As in the constructor, a null mapping is skipped.
                    if (StopOnVolumeThresholdRequiredQuestionViewModel != null)
                        StopOnVolumeThresholdRequiredQuestionViewModel.SelectedValue =
                            _coordinator.IsStopOnVolumeThresholdRequired;
                    break;

                // Content getters take nothing from the coordinator, so this notification only
                // prompts bindings to call the getter again.
                case nameof(IVolumeAndFlowCoordinator.VolumeAndFlowMonitoringContentModels):
                    RaisePropertyChanged(nameof(VolumeAndFlowMonitoringContentViewModel));
                    break;

                case nameof(IVolumeAndFlowCoordinator.VolumeResetInputContentModels):
                    RaisePropertyChanged(nameof(VolumeResetInputContentViewModel));
                    break;
            }
        }

        #region VolumeAndFlowSetupApplicable

        public bool VolumeAndFlowViewModelVisible => _coordinator.VolumeAndFlowSetupApplicable;
        public bool StopOnFlowThresholdViewModelVisible => _coordinator.StopOnVolumeThresholdSetupApplicable;

        #endregion

        #region VolumeAndFlowConfigurationContent
        public IParameterContentViewModel VolumeAndFlowConfigurationContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.VolumeAndFlowConfigurationContent);
            }
        }

        #endregion

        #region VolumeResetInputContent
        public IIoParameterContentViewModel VolumeResetInputContentViewModel
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.VolumeResetInputContent);
            }
        }

        #endregion

        #region VolumeAndFlowConfigurationImageContent
        public IImageContentViewModel VolumeAndFlowConfigurationImageContentViewModel
        {
            get
            {
                // Each read maps the image model again and sets the new view model's width to 400
                // before returning it.
                var imageContentModel = _contentService.VolumeAndFlowConfigurationImageContent;
                var imageConentViewModel = _mapper.Map<IImageContentViewModel>(imageContentModel);
                imageConentViewModel.SetImageWidth(400);

                return imageConentViewModel;
            }
        }

        #endregion

        #region VolumeResetThresholdContent
        public IParameterContentViewModel StopOnVolumeContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.StopOnVolumeContent);
            }
        }
        #endregion

        #region Monitoring
        public IParameterContentViewModel MonitoringTitleContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);
            }
        }
        public IParameterContentViewModel MonitoringNotRequiredContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.MonitoringNotRequiredContent);
            }
        }
        public IParameterContentViewModel VolumeAndFlowMonitoringContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.VolumeAndFlowMonitoringContent);
            }
        }
        public StatusList VolumeAndFlowBoolIndicationStatusList
        {
            get
            {
                // ToDictionary keys the indicators by parameter Name, so duplicate names throw
                // ArgumentException and a null Parameters collection throws ArgumentNullException.
                var boolIndicationDictionary = _contentService.VolumeAndFlowMonitoringBitsContent.Parameters.ToDictionary(
                    x => x.Name,
                    x => (System.Func<bool>) (() => true ));
                // A new StatusList and a new green brush are created on every read.
                return new StatusList(
                    _connectDevice,
                    boolIndicationDictionary,
                    new SolidColorBrush(Colors.Green));
            }
        }

        #endregion   

        #region Privates

        /// <summary>
        /// Calls the selector when the getter runs and maps whatever model the content service
        /// returns at that moment.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterModel);
        }

        /// <summary>
        /// Same steps as GetParameterContentViewModel, with the model mapped to
        /// IIoParameterContentViewModel.
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(System.Func<IIoParameterContentModel> func)
        {
            var parameterModel = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(parameterModel);
        }

        #endregion
        #endregion
    }
}
