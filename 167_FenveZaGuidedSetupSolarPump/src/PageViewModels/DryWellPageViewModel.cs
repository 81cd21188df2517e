/*
 * Gives the dry-well wizard page its content view models, visibility flags, two yes/no questions
 * and a status list of monitored bits. The questions are mapped once in the constructor, seeded
 * from the coordinator, and then write each new answer back to it. Every other value is read
 * through from the coordinator or the content service on each access. Change notices from the
 * coordinator are forwarded under this page's property names so the view refreshes the affected
 * parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.Devices;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    /// <summary>
    /// Wizard page for dry-well protection: detection by load and by a switch (each a yes/no
    /// question kept in step with the coordinator), the delay, and monitoring.
    /// </summary>
    public sealed class DryWellPageViewModel : PageViewModelBase
    {
        private readonly IDryWellCoordinator _coordinator;
        private readonly IDryWellContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IConnectDevice _connectDevice;

        public DryWellPageViewModel(IPageViewModelAggregateService aggregateService,
            IDryWellCoordinator coordinator, IDryWellContentService contentService, IMapper mapper, IConnectDevice connectDevice) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            _connectDevice = connectDevice;

            // Removing before adding leaves exactly one handler of this page on the coordinator.
            _coordinator.PropertyChanged -= CoordinatorOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            // Seeded from the coordinator before subscribing, so the starting value is not written back.
            DryWellLoadDetectionRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.DryWellLoadDetectionRequiredQuestion);
            // Mapping may give null; the property then stays null, with no value seeded and no
            // handler attached.
            if (DryWellLoadDetectionRequiredQuestionViewModel != null)
            {
                DryWellLoadDetectionRequiredQuestionViewModel.SelectedValue = _coordinator.IsDryWellLoadDetectionRequired;
                // Every later change of SelectedValue, made by the user or otherwise, is written
                // to the coordinator, and other property names are ignored. The handler is never
                // removed, so it lasts as long as the question view model.
                DryWellLoadDetectionRequiredQuestionViewModel.PropertyChanged += (s, e) =>
                {
                    if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
                    {
                        _coordinator.IsDryWellLoadDetectionRequired = DryWellLoadDetectionRequiredQuestionViewModel.SelectedValue;
                    }
                };
            }

            // The switch question follows the same seed-then-subscribe order as the load question
            // above, and writes to the switch detection value instead.
            DryWellSwitchDetectionRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.DryWellSwitchDetectionRequiredQuestion);
            if (DryWellSwitchDetectionRequiredQuestionViewModel != null)
            {
                DryWellSwitchDetectionRequiredQuestionViewModel.SelectedValue = _coordinator.IsDryWellSwitchDetectionRequired;
                DryWellSwitchDetectionRequiredQuestionViewModel.PropertyChanged += (s, e) =>
                {
                    if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
                    {
                        _coordinator.IsDryWellSwitchDetectionRequired = DryWellSwitchDetectionRequiredQuestionViewModel.SelectedValue;
                    }
                };
            }
        }

        /// <summary>
        /// Each flag is read from the coordinator on every access and re-raised through
        /// CoordinatorOnPropertyChanged when the coordinator's matching value changes.
        /// </summary>
        public bool DryWellFeatureVisible => _coordinator.DryWellFeatureApplicable;
        public bool DryWellDelayVisible => _coordinator.DryWellDelayFeatureApplicable;
        public bool DryWellLoadDetectionVisible => _coordinator.DryWellLoadDetectionSetupApplicable;
        public bool DryWellSwitchDetectionVisible => _coordinator.DryWellSwitchDetectionSetupApplicable;

        public IMultipleChoiceQuestionViewModel DryWellLoadDetectionRequiredQuestionViewModel { get; }
        public IMultipleChoiceQuestionViewModel DryWellSwitchDetectionRequiredQuestionViewModel { get; }

        /// <summary>
        /// These content properties map again on each read, so a re-raised name yields a view model
        /// built from the service's current model.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);
        public IParameterContentViewModel DryWellModeSetupContentViewModel => GetParameterContentViewModel(() => _contentService.DryWellModeSetupContent);
        public IParameterContentViewModel DryWellLoadDetectionContentViewModel => GetParameterContentViewModel(() => _contentService.DryWellLoadDetectionContent);
        public IImageContentViewModel DryWellLoadDetectionImageContentViewModel => _mapper.Map<IImageContentViewModel>(_contentService.DryWellLoadDetectionImageContent);
        /// <summary>
        /// Mapped directly because it is IO content; it is re-raised when the switch IO content
        /// models change.
        /// </summary>
        public IIoParameterContentViewModel DryWellSwitchIoDetectionContentViewModel => _mapper.Map<IIoParameterContentViewModel>(_contentService.DryWellSwitchIoDetectionContent);
        public IParameterContentViewModel DryWellDelaySetupContentViewModel => GetParameterContentViewModel(() => _contentService.DryWellDelaySetupContent);
        public IParameterContentViewModel MonitoringTitleContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);
        public IParameterContentViewModel MonitoringNotRequiredContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringNotRequiredContent);
        public IParameterContentViewModel DryWellMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.DryWellMonitoringContent);

        /// <summary>
        /// A new list on every read; every monitored bit is always shown.
        /// </summary>
        public StatusList DryWellBoolIndicationStatusList
        {
            get
            {
                // Keyed by parameter name, so Dictionary.Add throws if two monitored parameters
                // share a name. Each condition is the constant true.
                var statusListNodes = new Dictionary<string, Func<bool>>();
                foreach (var parameterModel in _contentService.DryWellMonitoringBitsContent.Parameters)
                {
                    statusListNodes.Add(parameterModel.Name, () => true);
                }
                // The indicators are coloured with a green brush over the connected device.
                return new StatusList(_connectDevice, statusListNodes, new SolidColorBrush(Colors.Green));
            }
        }

        /// <summary>
        /// Translates coordinator property names into this page's names and ignores all others. For
        /// example, a change to DryWellMonitoringBitsContentModels makes the view re-read
        /// DryWellBoolIndicationStatusList, which builds a new list from the service's current
        /// bits. The title, mode setup, load detection, image and delay contents are never
        /// re-raised here.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDryWellCoordinator.DryWellFeatureApplicable):
                    RaisePropertyChanged(nameof(DryWellFeatureVisible));
                    break;
                case nameof(IDryWellCoordinator.DryWellDelayFeatureApplicable):
                    RaisePropertyChanged(nameof(DryWellDelayVisible));
                    break;
                case nameof(IDryWellCoordinator.DryWellLoadDetectionSetupApplicable):
                    RaisePropertyChanged(nameof(DryWellLoadDetectionVisible));
                    break;
                case nameof(IDryWellCoordinator.DryWellSwitchDetectionSetupApplicable):
                    RaisePropertyChanged(nameof(DryWellSwitchDetectionVisible));
                    break;
                case nameof(IDryWellCoordinator.DryWellMonitoringContentModels):
                    RaisePropertyChanged(nameof(DryWellMonitoringContentViewModel));
                    break;
                case nameof(IDryWellCoordinator.DryWellMonitoringBitsContentModels):
                    RaisePropertyChanged(nameof(DryWellBoolIndicationStatusList));
                    break;
                case nameof(IDryWellCoordinator.DryWellSwitchIoDetectionContentModels):
                    RaisePropertyChanged(nameof(DryWellSwitchIoDetectionContentViewModel));
                    break;
            }
        }

        /// <summary>
        /// func is invoked at each read, so the service's model is fetched then.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
            => _mapper.Map<IParameterContentViewModel>(func.Invoke());
    }
}
