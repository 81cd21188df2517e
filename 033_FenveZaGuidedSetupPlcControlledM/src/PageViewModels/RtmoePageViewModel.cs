/*
 * Exposes the real-time motion over Ethernet page. Almost every property reads and writes through
 * the RTMoE service, and parameter content comes from the content service mapped to view models on
 * each read. Service changes are re-raised under the same names, with link number changes also
 * refreshing whether the link number can be edited. Each time the page is activated it reads the
 * device's current drive mode and either adds or clears a drive mode error entry, which the error
 * display view model shows because it is initialized with the same key.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Media.Imaging;
    using AutoMapper;
    using FenveZa.Common.Devices;
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
    using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
    using FenveZa.GuidedSetup.PlcControlledMotion.Services;
    using FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Factories;
    using FenveZa.GuidedSetup.Shared.Models;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.ViewModels;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
    using SharedResources = FenveZa.GuidedSetup.Shared.Properties.Resources;

    /// <summary>
    /// Real-time motion over Ethernet page. It passes through to the RTMoE service and reports an
    /// error in drive modes the link cannot serve (open loop and regen).
    /// </summary>
    public sealed class RtmoePageViewModel : PageViewModelBase
    {
        private readonly IRtmoeService _rtmoeService;
        private readonly IConnectDevice _connectDevice;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IErrorService _errorService;
        private readonly IRtmoeContentService _rtmoeContentService;
        private readonly IMapper _mapper;
        /// <summary>
        /// This key ties the error entries added and removed here to the error display view model
        /// initialized below.
        /// </summary>
        private readonly ErrorServiceKey _errorServiceKey;

        public RtmoePageViewModel(
            IPageViewModelAggregateService aggregateService,
            IRtmoeService rtmoeService,
            IAxisConfiguration axisConfiguration,
            IErrorService errorService,
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory,
            IRtmoeContentService rtmoeContentService,
            IMapper mapper)
            : base(aggregateService)
        {
            _rtmoeService = rtmoeService;
            _connectDevice = aggregateService.ConnectDevice;
            _axisConfiguration = axisConfiguration;
            _errorService = errorService;
            _rtmoeContentService = rtmoeContentService;
            _mapper = mapper;

            // Service changes are passed on under the same property names.
            _rtmoeService.PropertyChanged += RtmoeServiceOnPropertyChanged;

            _errorServiceKey = ErrorServiceKey.DriveModeError;
            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // Initialize must run with the same key used in CheckForErrors, otherwise the display
            // would not show the mode error.
            ErrorDisplayViewModel.Initialize(_errorServiceKey);
        }

        public ObservableCollection<SlotItemDataModel> CommunicationInterfaceItems => _rtmoeService.CommunicationInterfaceItems;

        public SlotItemDataModel CommunicationInterfaceSelectedItem
        {
            get => _rtmoeService.CommunicationInterfaceSelectedItem;
            set => _rtmoeService.CommunicationInterfaceSelectedItem = value;
        }

        /// <summary>
        /// Each read maps the current gateway mode content to a new view model, so a raised change
        /// makes the view pick up a fresh instance.
        /// </summary>
        public IParameterContentViewModel GatewayModeParameter => GetParameterContentViewModel(() => _rtmoeContentService.GatewayModeContent);

        public BitmapImage GatewayModeImage => _rtmoeService.GatewayModeImage;

        /// <summary>
        /// Producer options show for the AMC related control types, consumer options for the
        /// electronic gearbox.
        /// </summary>
        public bool IsMasterPositionProducerVisible => _axisConfiguration.IsAmcRelatedControlType;

        public bool IsMasterPositionConsumerVisible => _axisConfiguration.IsEgbControlType;

        /// <summary>
        /// A new two-entry list, No for false and Yes for true, is built on every read to fill the
        /// producer and consumer choices.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<bool, string>> IsProducerConsumerAxisItems => new List<NullableKeyValuePair<bool, string>>
        {
            new(false, SharedResources.No),
            new(true, SharedResources.Yes),
        };

        public ObservableCollection<IParameterModel> MasterPositionReferenceProducerItems => _rtmoeService.MasterPositionReferenceProducerItems;

        public IParameterModel MasterPositionReferenceProducerSelectedItem
        {
            get => _rtmoeService.MasterPositionReferenceProducerSelectedItem;
            set => _rtmoeService.MasterPositionReferenceProducerSelectedItem = value;
        }

        public bool IsProducerAxis
        {
            get => _rtmoeService.IsProducerAxis;
            set => _rtmoeService.IsProducerAxis = value;
        }

        public bool IsConsumerAxis
        {
            get => _rtmoeService.IsConsumerAxis;
            set => _rtmoeService.IsConsumerAxis = value;
        }

        public IParameterContentViewModel LinkNumberParameter => GetParameterContentViewModel(() => _rtmoeContentService.LinkNumberContent);

        /// <summary>
        /// The link number is edited only in manual configuration.
        /// </summary>
        public bool IsLinkNumberParametersEnabled => _rtmoeService.LinkNumberConfiguration == LinkNumberConfigurationType.Manual;

        /// <summary>
        /// Nullable, so no configuration may be chosen yet; in that case
        /// IsLinkNumberParametersEnabled is false because null is not Manual.
        /// </summary>
        public LinkNumberConfigurationType? LinkNumberConfiguration
        {
            get => _rtmoeService.LinkNumberConfiguration;
            set => _rtmoeService.LinkNumberConfiguration = value;
        }

        public string LinkNumberAutomaticConfigurationText => _rtmoeService.LinkNumberAutomaticConfigurationText;

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        public override void OnActivated()
        {
            base.OnActivated();

            // The drive mode may have changed while another page was shown.
            CheckForErrors();
        }

        private void CheckForErrors()
        {
            // The device mode value is cast to int first and then to DriveModes, so the enum has
            // to share the device's numeric mode codes.
            var mode = (DriveModes)(int)_connectDevice.Mode.Value;
            if (mode == DriveModes.OpenLoop || mode == DriveModes.Regen)
            {
                // Add carries a single error-level message under the key, with the mode error text
                // and an empty second text.
                _errorService.Add(_errorServiceKey, new[] { new ErrorMessageModel(Resources.RtmoeSetupViewModel_CheckForErrors_ModeErrorText, string.Empty, ErrorLevel.Error) });
            }
            else
            {
                // Any other mode removes the entry, so an error from an earlier activation goes
                // away once the mode is valid.
                _errorService.Remove(_errorServiceKey);
            }
        }

        private void RtmoeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The listed names are re-raised unchanged, so the service must use the same names as
            // this class; names not listed are ignored.
            switch (e.PropertyName)
            {
                case nameof(CommunicationInterfaceItems):
                case nameof(CommunicationInterfaceSelectedItem):
                case nameof(GatewayModeParameter):
                case nameof(GatewayModeImage):
                case nameof(MasterPositionReferenceProducerItems):
                case nameof(MasterPositionReferenceProducerSelectedItem):
                case nameof(IsProducerAxis):
                case nameof(IsConsumerAxis):
                case nameof(LinkNumberParameter):
                case nameof(LinkNumberAutomaticConfigurationText):
                    RaisePropertyChanged(e.PropertyName);
                    break;
                // Editing is enabled only in Manual, so a change of configuration also re-raises
                // IsLinkNumberParametersEnabled.
                case nameof(LinkNumberConfiguration):
                    RaisePropertyChanged(nameof(LinkNumberConfiguration));
                    RaisePropertyChanged(nameof(IsLinkNumberParametersEnabled));
                    break;
            }
        }

        /// <summary>
        /// The content model is taken through the delegate at the moment of the read, so the
        /// mapping always uses the content service's current value.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
            => _mapper.Map<IParameterContentViewModel>(func());
    }
}
