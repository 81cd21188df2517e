/*
 * Presents the power-supply step of the guided setup as bindable properties. State comes from an
 * injected coordinator and display content from a content service. The visibility flags and the
 * error text read straight through to the coordinator. Each content property maps the content
 * service's current model to a view model through AutoMapper every time it is read. A coordinator
 * PropertyChanged handler turns coordinator property names into notifications for the matching
 * page properties, so bindings read them again. The one multiple-choice question is seeded from
 * the coordinator at construction, and after that each new answer is written back to it.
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
    public sealed class PowerSupplyPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Supplies the applicability flags, the error text and the low-irradiation answer; its
        /// PropertyChanged events drive most of the notifications this page raises.
        /// </summary>
        private readonly IPowerSupplyCoordinator _coordinator;
        private readonly IPowerSupplyContentService _contentService;
        /// <summary>
        /// Turns content models into view models; used by every content getter and once for the
        /// question in the constructor.
        /// </summary>
        private readonly IMapper _mapper;
        /// <summary>
        /// Only passed on to the StatusList built for the monitoring indicators.
        /// </summary>
        private readonly IConnectDevice _connectDevice;

        public PowerSupplyPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IPowerSupplyCoordinator coordinator,
            IPowerSupplyContentService contentService,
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
            // While the handler is attached, the coordinator holds a reference to this page view
            // model.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            //initialize cascading question viewmodels
            var irradiationSensorControlDcAskQuestionModel = _contentService.IrradiationSensorControlDcQuestion;
            // The result is checked for null below, so if the mapper returns nothing, the property
            // stays null and no answer is ever written back to the coordinator.
            IrradiationSensorControlDcQuestionViewModel =
                _mapper.Map<IMultipleChoiceQuestionViewModel>(irradiationSensorControlDcAskQuestionModel);
            if (IrradiationSensorControlDcQuestionViewModel != null)
            {
                // Seeding happens before the handler is attached, so this first value is not
                // echoed back into the coordinator.
                IrradiationSensorControlDcQuestionViewModel.SelectedValue =
                    coordinator.IsLowIrradiationBySensorDcRequired;

                IrradiationSensorControlDcQuestionViewModel.PropertyChanged -=
                    IrradiationSensorControlDcQuestionOnPropertyChanged;
                // From here on, each change of SelectedValue is pushed to the coordinator by
                // IrradiationSensorControlDcQuestionOnPropertyChanged.
                IrradiationSensorControlDcQuestionViewModel.PropertyChanged +=
                    IrradiationSensorControlDcQuestionOnPropertyChanged;
            }
        }

        #region General

        public bool HasPowerSupplyDisabledErrorMessage
        {
            get
            {
                // A null message and an empty message both count as no error, so either gives
                // false.
                return !string.IsNullOrEmpty(_coordinator.PowerSupplyDisabledErrorMessage);
            }
        }

        public string PowerSupplyDisabledErrorMessage
        {
            get
            {
                return _coordinator.PowerSupplyDisabledErrorMessage;
            }
        }

        #endregion
        #region View Model Properties

        #region HybridItemsApplicable

        public bool HybridItemsVisible => _coordinator.HybridItemsApplicable;

        #endregion

        #region LowIrradiationDcItemsApplicable

        public bool LowIrradiationDcItemsVisible => _coordinator.LowIrradiationDcItemsApplicable;

        #endregion

        #region Irradiation

        public bool LowIrradiationSensorDcControlContentVisible => _coordinator.LowIrradiationBySensorDcSetupApplicable;
        public bool IrradiationSetupVisible => _coordinator.IrradiationSetupApplicable;
        #endregion

        /// <summary>
        /// Relays coordinator changes to the view by raising the page property that reads each
        /// recognised coordinator property; for example, a change of ACPowerSupplyIOContentModels
        /// raises ACPowerSupplyIOContentViewModel, whose getter then maps the content again. Names
        /// that are not listed, including a null name, match no case and raise nothing.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPowerSupplyCoordinator.HybridItemsApplicable):
                    RaisePropertyChanged(nameof(HybridItemsVisible));
                    break;

                case nameof(IPowerSupplyCoordinator.LowIrradiationDcItemsApplicable):
                    RaisePropertyChanged(nameof(LowIrradiationDcItemsVisible));
                    break;
                case nameof(IPowerSupplyCoordinator.LowIrradiationBySensorDcSetupApplicable):
                    RaisePropertyChanged(nameof(LowIrradiationSensorDcControlContentVisible));
                    break;
                case nameof(IPowerSupplyCoordinator.IrradiationSetupApplicable):
                    RaisePropertyChanged(nameof(IrradiationSetupVisible));
                    break;

                // Content getters take nothing from the coordinator, so this notification only
                // makes bindings call the getter again, which maps the content service's current
                // model.
                case nameof(IPowerSupplyCoordinator.PowerSupplyMonitoringContentModels):
                    RaisePropertyChanged(nameof(PowerSupplyMonitoringContentViewModel));
                    break;

                case nameof(IPowerSupplyCoordinator.DCPreChargeIOContentModels):
                    RaisePropertyChanged(nameof(DCPreChargeIOContentViewModel));
                    break;
                case nameof(IPowerSupplyCoordinator.ACPowerSupplyIOContentModels):
                    RaisePropertyChanged(nameof(ACPowerSupplyIOContentViewModel));
                    break;
                case nameof(IPowerSupplyCoordinator.IrradiationSensorAnaInContentModels):
                    RaisePropertyChanged(nameof(IrradiationSensorAnaInContentViewModel));
                    break;
                case nameof(IPowerSupplyCoordinator.IrradiationSensorDigOutContentModels):
                    RaisePropertyChanged(nameof(IrradiationSensorDigOutContentViewModel));
                    break;
            }
        }

        #endregion
        #region TitleContent

        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                // Each read maps afresh, so a binding gets a newly mapped view model every time it
                // asks.
                return GetParameterContentViewModel(() => _contentService.TitleContent);
            }
        }

        #endregion

        #region DCPVSupplySetupContent

        public IParameterContentViewModel DCPVSupplySetupContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.DCPVSupplySetupContent);
            }
        }

        #endregion

        #region LowIrradiationDetectionContent

        public IParameterContentViewModel LowIrradiationDetectionContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.LowIrradiationDetectionContent);
            }
        }

        #endregion

        #region DCPreCharge
        public IIoParameterContentViewModel DCPreChargeIOContentViewModel
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.DCPreChargeIOContent);
            }
        }

        #endregion

        #region ACPowerSupply
        public IIoParameterContentViewModel ACPowerSupplyIOContentViewModel
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.ACPowerSupplyIOContent);
            }
        }

        #endregion

        #region IrradiationSensorControlContent
        public IParameterContentViewModel IrradiationSensorControlModeContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.IrradiationSensorControlModeContent);
            }
        }
        public IParameterContentViewModel IrradiationSensorControlModeDcContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.IrradiationSensorControlModeDcContent);
            }
        }

        //IrradiationSensorControlDcQuestionViewModel
        public IMultipleChoiceQuestionViewModel IrradiationSensorControlDcQuestionViewModel { get; }

        /// <summary>
        /// Acts only when the name equals "SelectedValue", the string nameof yields here; other
        /// question properties, and a null name, leave the coordinator untouched.
        /// </summary>
        private void IrradiationSensorControlDcQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IrradiationSensorControlDcQuestionViewModel.SelectedValue)))
            {
                // Reads the answer through the property rather than through sender; this handler
                // is attached to that one question only.
                _coordinator.IsLowIrradiationBySensorDcRequired = IrradiationSensorControlDcQuestionViewModel.SelectedValue;
            }
        }
        #endregion

        #region IrradiationSensorControlContent
        public IParameterContentViewModel IrradiationSensorControlContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.IrradiationSensorControlContent);
            }
        }
        #endregion

        #region IrradiationSensorContent
        public IIoParameterContentViewModel IrradiationSensorAnaInContentViewModel
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.IrradiationSensorAnaInContent);
            }
        }
        public IIoParameterContentViewModel IrradiationSensorDigOutContentViewModel
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.IrradiationSensorDigOutContent);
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

        public IParameterContentViewModel PowerSupplyMonitoringContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.PowerSupplyMonitoringContent);
            }
        }
        public StatusList PowerSupplyBoolIndicationStatusList
        {
            get
            {
                // ToDictionary keys the indicators by parameter Name, so two parameters with the
                // same name throw ArgumentException while the list is built, and a null Parameters
                // collection throws ArgumentNullException.
                var boolIndicationDictionary = _contentService.PowerSupplyMonitoringBitsContent.Parameters.ToDictionary(
                    x => x.Name,
                    x => (System.Func<bool>) (() => true ));
                // A new StatusList with a new green brush is built on every read of this property.
                return new StatusList(
                    _connectDevice,
                    boolIndicationDictionary,
                    new SolidColorBrush(Colors.Green));
            }
        }
        #endregion

        #region Privates

        /// <summary>
        /// Runs the selector at call time, so the content service is queried when the getter runs,
        /// not when the lambda is created; the return value is whatever the mapper produces for
        /// that model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterModel);
        }

        /// <summary>
        /// Same steps as GetParameterContentViewModel, but the model is mapped to
        /// IIoParameterContentViewModel.
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(System.Func<IIoParameterContentModel> func)
        {
            var parameterModel = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(parameterModel);
        }

        #endregion
    }
}
