/*
 * Backs the RTMoE setup page. Most properties pass straight through to IRtmoeService, and the
 * service's PropertyChanged events are relayed under the same names so bindings refresh. The
 * gateway-mode and link-number groups are mapped from IRtmoeContentService each time they are
 * read. On activation the page checks the connected device's mode, then either posts or clears a
 * drive-mode error under one fixed key. The error display is initialized with that same key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using AutoMapper;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.Rtmoe.PlcCm;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using UnitsNet.Units;

using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Settings;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    public sealed class RtmoePageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Open-loop and regen are the two device modes CheckForErrors reports as errors on this
        /// page.
        /// </summary>
        private const long OpenLoopMode = 1;
        private const long RegenMode = 4;

        private readonly IRtmoeService _rtmoeService;
        private readonly IConnectDevice _connectDevice;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IErrorService _errorService;
        private readonly IRtmoeContentService _rtmoeContentService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Set once to DriveModeError and used for Add, Remove and the error display's Initialize,
        /// so posting and clearing affect what that display shows.
        /// </summary>
        private readonly ErrorServiceKey _errorServiceKey;

        public RtmoePageViewModel(
            IPageViewModelAggregateService aggregateService,
            IRtmoeService rtmoeService,
            IAxisConfiguration axisConfiguration,
            IErrorService errorService,
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory,
            IRtmoeContentService rtmoeContentService,
            IMapper mapper) :
            base(aggregateService)
        {
            _rtmoeService = rtmoeService;
            _connectDevice = aggregateService.ConnectDevice;
            _axisConfiguration = axisConfiguration;
            _errorService = errorService;
            _rtmoeContentService = rtmoeContentService;
            _mapper = mapper;

            // Service changes reach the UI only through this subscription and the name-based relay
            // in RtmoeServiceOnPropertyChanged.
            _rtmoeService.PropertyChanged += RtmoeServiceOnPropertyChanged;

            _errorServiceKey = ErrorServiceKey.DriveModeError;
            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            ErrorDisplayViewModel.Initialize(_errorServiceKey);
        }

        public ObservableCollection<SlotItemDataModel> CommunicationInterfaceItems => _rtmoeService.CommunicationInterfaceItems;

        public SlotItemDataModel CommunicationInterfaceSelectedItem
        {
            get { return _rtmoeService.CommunicationInterfaceSelectedItem; }
            set { _rtmoeService.CommunicationInterfaceSelectedItem = value; }
        }

        /// <summary>
        /// Maps content to a new view model on every read, so a relayed change hands bindings a
        /// fresh object.
        /// </summary>
        public IParameterContentViewModel GatewayModeParameter => GetParameterContentViewModel(() => _rtmoeContentService.GatewayModeContent);
        public System.Windows.Media.Imaging.BitmapImage GatewayModeImage => _rtmoeService.GatewayModeImage;

        /// <summary>
        /// Both visibility flags come straight from the axis configuration, and the service relay
        /// doesn't raise change notifications for them.
        /// </summary>
        public bool IsMasterPositionProducerVisible => _axisConfiguration.IsAmcRelatedControlType;
        public bool IsMasterPositionConsumerVisible => _axisConfiguration.IsEgbControlType;

        /// <summary>
        /// Builds a new two-item list on each read, with false/No first and then true/Yes.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<bool, string>> IsProducerConsumerAxisItems =>
            new List<NullableKeyValuePair<bool, string>>
        {
           new NullableKeyValuePair<bool, string>(false, Resources.No),
           new NullableKeyValuePair<bool, string>(true, Resources.Yes),
        };

        public ObservableCollection<IParameterModel> MasterPositionReferenceProducerItems
        {
            get { return _rtmoeService.MasterPositionReferenceProducerItems; }
        }

        public IParameterModel MasterPositionReferenceProducerSelectedItem
        {
            get { return _rtmoeService.MasterPositionReferenceProducerSelectedItem; }
            set { _rtmoeService.MasterPositionReferenceProducerSelectedItem = value; }
        }

        public bool IsProducerAxis
        {
            get { return _rtmoeService.IsProducerAxis; }
            set { _rtmoeService.IsProducerAxis = value; }
        }
        
        public bool IsConsumerAxis
        {
            get { return _rtmoeService.IsConsumerAxis; }
            set { _rtmoeService.IsConsumerAxis = value; }
        }

        public IParameterContentViewModel LinkNumberParameter => GetParameterContentViewModel(() => _rtmoeContentService.LinkNumberContent);

        /// <summary>
        /// True only for Manual; a null configuration or any other value disables the link-number
        /// parameters.
        /// </summary>
        public bool IsLinkNumberParametersEnabled => _rtmoeService.LinkNumberConfiguration == LinkNumberConfigurationType.Manual;

        public LinkNumberConfigurationType? LinkNumberConfiguration
        {
            get { return _rtmoeService.LinkNumberConfiguration; }
            set { _rtmoeService.LinkNumberConfiguration = value; }
        }

        public string LinkNumberAutomaticConfigurationText => _rtmoeService.LinkNumberAutomaticConfigurationText;

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        /// <summary>
        /// Checks on every activation, so a mode change made while another page was shown appears
        /// on return.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();

            CheckForErrors();
        }

        private void CheckForErrors()
        {
            string driveModeErrorMessage = Resources.RtmoeSetupViewModel_CheckForErrors_ModeErrorText;
            var errorMessages = new List<ErrorMessageModel>();

            // Example: mode 1 or mode 4 posts the error, while mode 2 removes any earlier error
            // under the same key.
            if (_connectDevice.Mode.Value == OpenLoopMode || _connectDevice.Mode.Value == RegenMode)
            {
                errorMessages.Add(new ErrorMessageModel(driveModeErrorMessage, string.Empty, ErrorLevel.Error));
                // Posts a one-message array with an empty second text at Error level.
                _errorService.Add(_errorServiceKey, errorMessages.ToArray());
            }
            else
            {
                _errorService.Remove(_errorServiceKey);
            }
        }

        /// <summary>
        /// Case labels use this class's property names, so this works only while the service raises
        /// events under identical names; any other name is ignored.
        /// </summary>
        private void RtmoeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CommunicationInterfaceItems):
                    RaisePropertyChanged(nameof(CommunicationInterfaceItems));
                    break;
                case nameof(CommunicationInterfaceSelectedItem):
                    RaisePropertyChanged(nameof(CommunicationInterfaceSelectedItem));
                    break;
                case nameof(GatewayModeParameter):
                    RaisePropertyChanged(nameof(GatewayModeParameter));
                    break;
                case nameof(GatewayModeImage):
                    RaisePropertyChanged(nameof(GatewayModeImage));
                    break;
                case nameof(MasterPositionReferenceProducerItems):
                    RaisePropertyChanged(nameof(MasterPositionReferenceProducerItems));
                    break;
                case nameof(MasterPositionReferenceProducerSelectedItem):
                    RaisePropertyChanged(nameof(MasterPositionReferenceProducerSelectedItem));
                    break;
                case nameof(IsProducerAxis):
                    RaisePropertyChanged(nameof(IsProducerAxis));
                    break;
                case nameof(IsConsumerAxis):
                    RaisePropertyChanged(nameof(IsConsumerAxis));
                    break;
                case nameof(LinkNumberParameter):
                    RaisePropertyChanged(nameof(LinkNumberParameter));
                    break;
                case nameof(LinkNumberConfiguration):
                    RaisePropertyChanged(nameof(LinkNumberConfiguration));
                    // IsLinkNumberParametersEnabled is computed from LinkNumberConfiguration, so
                    // it has to be raised here as well or the enabled state would go stale.
                    RaisePropertyChanged(nameof(IsLinkNumberParametersEnabled));
                    break;
                case nameof(LinkNumberAutomaticConfigurationText):
                    RaisePropertyChanged(nameof(LinkNumberAutomaticConfigurationText));
                    break;
            }
        }

        /// <summary>
        /// Calls the supplied getter each time, so the view model always reflects the content
        /// service's current model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
