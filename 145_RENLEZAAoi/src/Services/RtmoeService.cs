/*
 * Holds the axis's RTMoE choices and pushes the role mappings to the chosen option module. The
 * constructor lists the slots that hold a device and the possible master position sources, and
 * preselects the first of each without writing anything. Changing the module, the source or either
 * role flag reruns ApplyRoles, which writes the matching map entries from the data repository to
 * the module's parameters. Changing the module also announces new gateway mode and link number
 * parameters, which are built from that module on each read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Services
{
    /// <summary>
    /// RTMoE set-up of the axis: the option module that carries it, its gateway mode and link number,
    /// and whether the axis produces or consumes the master position reference. Choosing producer or
    /// consumer writes the values and pointers of the RTMoE map for that role to the module, the
    /// pointers pointing at drive parameters.
    /// </summary>
    public sealed class RtmoeService : BindableBase, IRtmoeService
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameterHelper _parameterHelper;
        private readonly IDataRepository _dataRepository;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private SlotItemDataModel _communicationInterfaceSelectedItem;
        private IParameterModel _masterPositionReferenceProducerSelectedItem;
        private bool _isProducerAxis;
        private bool _isConsumerAxis;
        private LinkNumberConfigurationType? _linkNumberConfiguration = LinkNumberConfigurationType.Automatic;

        public RtmoeService(IConnectDevice connectDevice,
            IParameterModelFactory parameterModelFactory,
            IParameterHelper parameterHelper,
            IDataRepository dataRepository,
            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _parameterHelper = parameterHelper;
            _dataRepository = dataRepository;
            _cachedParameterRepository = cachedParameterRepository;

            // Slots without a device are left out, and a device with no classifier shows an empty
            // name. The slot number serves as both the text and the number, and with no slots the
            // list is empty.
            CommunicationInterfaceItems = new ObservableCollection<SlotItemDataModel>(
                (connectDevice.Slots?.Values ?? Enumerable.Empty<IConnectDeviceSlot>())
                .Where(s => s.Device != null)
                .Select(s => new SlotItemDataModel(s.Device.Classifier?.DeviceName ?? string.Empty, s.SlotNumber.ToString(), s, s.SlotNumber)));
            MasterPositionReferenceProducerItems = new ObservableCollection<IParameterModel>(_parameterModelFactory.Build<RtmoeSourceParameterName>());
            // The fields are assigned directly rather than through the properties, so no change
            // events fire and ApplyRoles does not run during construction. Each is null when its
            // list is empty.
            _communicationInterfaceSelectedItem = CommunicationInterfaceItems.FirstOrDefault();
            _masterPositionReferenceProducerSelectedItem = MasterPositionReferenceProducerItems.FirstOrDefault();
        }

        public ObservableCollection<SlotItemDataModel> CommunicationInterfaceItems { get; }

        public SlotItemDataModel CommunicationInterfaceSelectedItem
        {
            get => _communicationInterfaceSelectedItem;
            // The gateway mode and link number parameters are announced first because they are
            // built from the selected slot. The roles are then written to the newly selected
            // module.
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
            set => SetProperty(ref _masterPositionReferenceProducerSelectedItem, value, ApplyRoles);
        }

        public IParameterModel GatewayModeParameter => SlotParameter<RtmoeGatewayModeField>();

        /// <summary>
        /// No gateway mode illustration is in the tree, so none is shown.
        /// </summary>
        public BitmapImage GatewayModeImage => null;

        public bool IsProducerAxis
        {
            get => _isProducerAxis;
            // The producer and consumer flags are independent; when both are on, both sets of
            // entries are written.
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
            set => SetProperty(ref _linkNumberConfiguration, value, nameof(LinkNumberConfiguration));
        }

        public IParameterModel LinkNumberParameter => SlotParameter<RtmoeLinkNumberField>();

        public string LinkNumberAutomaticConfigurationText => Resources.RtmoeSetupViewLinkNumberAutomaticText;

        private IParameterModel SlotParameter<T>() where T : System.Enum
        {
            var slot = CommunicationInterfaceSelectedItem?.Slot;
            // Builds the parameters of field set T on the slot on every call and takes the first.
            // Returns null when no slot is selected or nothing is built.
            return slot == null ? null : _parameterModelFactory.Build<T>(slot).FirstOrDefault();
        }

        /// <summary>
        /// Writes the map entries of each role the axis takes to the selected module: values as given,
        /// pointers at the drive parameter the entry names, or at the chosen master position source when
        /// a producer entry names none.
        /// </summary>
        private void ApplyRoles()
        {
            // With no module, or no device in it, nothing is written.
            var device = CommunicationInterfaceSelectedItem?.Slot?.Device;
            if (device == null)
            {
                return;
            }

            // Producer entries are kept only when the axis is a producer, and the others only when
            // it is a consumer. Entries of a role that is switched off are not passed on, so
            // nothing here resets what an earlier call wrote for them.
            var maps = _dataRepository.GetRtmoeParameterValuePointerMap()
                .Where(m => (m.IsProducer && IsProducerAxis) || (!m.IsProducer && IsConsumerAxis))
                .ToList();
            // Plain value entries are written in one call before any pointer is set.
            _parameterHelper.SetParametersValues(device.Parameter, maps.Where(m => !m.IsPointer).ToList());

            foreach (var map in maps.Where(m => m.IsPointer))
            {
                // A producer entry with no target name points at the chosen source. Every other
                // entry looks up its target by name, and a null name is looked up as empty.
                var pointedAt = string.IsNullOrEmpty(map.PointedAtParameterName) && map.IsProducer
                    ? MasterPositionReferenceProducerSelectedItem
                    : _cachedParameterRepository.Parameter(map.PointedAtParameterName ?? string.Empty);
                var pointing = device.Parameter(map.ParameterName);
                // If either end cannot be found, that entry is skipped without error.
                if (pointing != null && pointedAt != null)
                {
                    _parameterHelper.SetParametersPointingRelationship(pointing, pointedAt);
                }
            }
        }
    }
}
