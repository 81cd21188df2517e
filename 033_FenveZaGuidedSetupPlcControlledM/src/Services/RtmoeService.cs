/*
 * Holds the RTMoE choices of the axis and writes them to the selected option module whenever a
 * relevant choice changes. The constructor builds the slot list and the master position source
 * list once and selects the first entry of each. Gateway mode and link number parameters are built
 * on demand for the selected slot. Changing the slot, the source or either role calls ApplyRoles,
 * which filters the RTMoE map by role and passes value entries and pointer entries to the
 * parameter helper.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Services
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
    using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Helpers;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.Parameters;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

    /// <summary>
    /// RTMoE set-up of the axis: the option module that carries it, its gateway mode and link
    /// number, and whether the axis produces or consumes the master position reference. Taking a
    /// role writes that role's entries of the RTMoE map to the module: values as given, pointers at
    /// the drive parameter an entry names, or at the chosen master position source when a producer
    /// entry names none.
    /// </summary>
    public sealed class RtmoeService : BindableBase, IRtmoeService
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameterHelper _parameterHelper;
        private readonly IRtmoeDataRepository _dataRepository;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private SlotItemDataModel _communicationInterfaceSelectedItem;
        private IParameterModel _masterPositionReferenceProducerSelectedItem;
        private bool _isProducerAxis;
        private bool _isConsumerAxis;
        /// <summary>
        /// Starts as Automatic. Changing it only raises a notification and writes nothing to the
        /// device.
        /// </summary>
        private LinkNumberConfigurationType? _linkNumberConfiguration = LinkNumberConfigurationType.Automatic;

        public RtmoeService(
            IConnectDevice connectDevice,
            IParameterModelFactory parameterModelFactory,
            IParameterHelper parameterHelper,
            IRtmoeDataRepository dataRepository,
            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
            _cachedParameterRepository = cachedParameterRepository;

            // Only fitted option modules can carry RTMoE.
            CommunicationInterfaceItems = new ObservableCollection<SlotItemDataModel>(
                connectDevice.Slots.Values
                    .Where(s => s.Device != null && s.Device.Type == DeviceType.Option)
                    .OrderBy(s => s.SlotNumber)
                    .Select(s => new SlotItemDataModel(s.Device.Name, s, s.SlotNumber)));
            // Master position sources come from the RtmoeSourceParameterName field set without a
            // slot, unlike the slot-bound gateway mode and link number parameters.
            MasterPositionReferenceProducerItems = new ObservableCollection<IParameterModel>(_parameterModelFactory.Build<RtmoeSourceParameterName>());
            // The fields are set directly, so construction runs no ApplyRoles and writes nothing.
            // Each selection is null when its list is empty.
            _communicationInterfaceSelectedItem = CommunicationInterfaceItems.FirstOrDefault();
            _masterPositionReferenceProducerSelectedItem = MasterPositionReferenceProducerItems.FirstOrDefault();
        }

        public ObservableCollection<SlotItemDataModel> CommunicationInterfaceItems { get; }

        public SlotItemDataModel CommunicationInterfaceSelectedItem
        {
            get => _communicationInterfaceSelectedItem;
            // The callback re-announces the slot-bound parameters so RtmoeContentService rebuilds
            // its content, then writes the roles to the newly selected module.
            set => SetProperty(ref _communicationInterfaceSelectedItem, value, () =>
            {
                RaisePropertyChanged(nameof(GatewayModeParameter));
                RaisePropertyChanged(nameof(LinkNumberParameter));
                ApplyRoles();
            });
        }

        public ObservableCollection<IParameterModel> MasterPositionReferenceProducerItems { get; }

        public IParameterModel MasterPositionReferenceProducerSelectedItem
        {
            get => _masterPositionReferenceProducerSelectedItem;
            // ApplyRoles rewrites every entry of the active roles, although a new source only
            // alters pointer entries that name no parameter.
            set => SetProperty(ref _masterPositionReferenceProducerSelectedItem, value, ApplyRoles);
        }

        public IParameterModel GatewayModeParameter => SlotParameter<RtmoeGatewayModeField>();

        /// <summary>
        /// No gateway mode illustration is named anywhere, so none is shown.
        /// </summary>
        public BitmapImage GatewayModeImage => null;

        public bool IsProducerAxis
        {
            get => _isProducerAxis;
            // Producer and consumer flags are independent, so an axis can take both roles and then
            // both sets of entries are written. Clearing a role writes nothing to undo its
            // entries.
            set => SetProperty(ref _isProducerAxis, value, ApplyRoles);
        }

        public bool IsConsumerAxis
        {
            get => _isConsumerAxis;
            set => SetProperty(ref _isConsumerAxis, value, ApplyRoles);
        }

        public LinkNumberConfigurationType? LinkNumberConfiguration
        {
            get => _linkNumberConfiguration;
            set => SetProperty(ref _linkNumberConfiguration, value);
        }

        public IParameterModel LinkNumberParameter => SlotParameter<RtmoeLinkNumberField>();

        public string LinkNumberAutomaticConfigurationText => Resources.RtmoeSetupViewLinkNumberAutomaticText;

        /// <summary>
        /// The first parameter of the field set that the selected module has.
        /// </summary>
        private IParameterModel SlotParameter<T>() where T : Enum
        {
            var slot = CommunicationInterfaceSelectedItem?.Slot;
            // Null when no module is selected or when the field set yields no parameter for that
            // slot.
            return slot == null ? null : _parameterModelFactory.Build<T>(slot).FirstOrDefault();
        }

        private void ApplyRoles()
        {
            // Nothing is written when no slot is selected or the slot has no device.
            var device = CommunicationInterfaceSelectedItem?.Slot?.Device;
            if (device == null)
            {
                return;
            }

            // Example: with IsProducerAxis true and IsConsumerAxis false, only producer rows
            // remain. With both false the list is empty and the helper receives two empty lists.
            var maps = _dataRepository.GetRtmoeParameterValuePointerMap()
                .Where(m => (m.IsProducer && IsProducerAxis) || (!m.IsProducer && IsConsumerAxis))
                .ToList();
            // Values are written before pointers, and both go to the selected module's parameters.
            _parameterHelper.SetParametersValues(device.Parameter, maps.Where(m => !m.IsPointer).ToList());
            _parameterHelper.SetParametersPointers(device.Parameter, PointedAtParameter, maps.Where(m => m.IsPointer).ToList());
        }

        /// <summary>
        /// An entry that names a parameter points at that drive parameter. An entry without a name
        /// points at the selected master position source, and with no source selected the lookup
        /// gets an empty name.
        /// </summary>
        private IParameter PointedAtParameter(string parameterName)
            => _cachedParameterRepository.Parameter(string.IsNullOrEmpty(parameterName)
                ? MasterPositionReferenceProducerSelectedItem?.Name ?? string.Empty
                : parameterName);
    }
}
