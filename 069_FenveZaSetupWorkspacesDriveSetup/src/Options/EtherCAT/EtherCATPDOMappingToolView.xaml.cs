/*
 * Shows two pairs of EtherCAT process data mapping lists for a device. The recommended receive and
 * transmit objects are rebuilt from the selected profile mode and feature check boxes. The current
 * ones are the mappings a connected drive holds. Each bound property setter calls
 * UpdateRecommendedMappings, which clears and refills the recommended collections. When the device
 * changes to an online one, or the connection reaches Connected, UpdateCurrentMappings reads the
 * drive's sync manager assignments and PDO mapping objects in four chained ECMP reads through
 * AsyncEcmpRead, then replaces the current collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Setup.Controls.Devices;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// Interaction logic for EtherCATPDOMappingToolView.xaml
    /// </summary>
    public partial class EtherCATPDOMappingToolView : DeviceControlBase
    {
        #region Fields

        /// <summary>
        /// Recommended transmit mappings.
        /// </summary>
        ObservableCollection<CANopenObject> _recommendedTransmitMappings =
            new ObservableCollection<CANopenObject>();

        /// <summary>
        /// Recommended receive mappings.
        /// </summary>
        ObservableCollection<CANopenObject> _recommendedReceiveMappings =
            new ObservableCollection<CANopenObject>();

        /// <summary>
        /// Current transmit mappings.
        /// </summary>
        ObservableCollection<CANopenObject> _currentTransmitMappings = new ObservableCollection<CANopenObject>();

        /// <summary>
        /// Current receive mappings.
        /// </summary>
        ObservableCollection<CANopenObject> _currentReceiveMappings = new ObservableCollection<CANopenObject>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Selected cyclic synchronous profile mode; UpdateRecommendedMappings picks the target and
        /// actual object pair for this mode.
        /// </summary>
        public EtherCATProfileModes CurrentProfileMode
        {
            get
            {
                return _currentProfileMode;
            }
            set
            {
                // Setting the same value again returns early, here and in the three setters below,
                // so no notification is raised and the lists are not rebuilt.
                if (Equals(value, _currentProfileMode))
                    return;

                _currentProfileMode = value;
                OnPropertyChanged("CurrentProfileMode");

                // The rebuild runs after the notification, so the recommended lists reflect the
                // value just stored.
                UpdateRecommendedMappings();
            }
        }
        EtherCATProfileModes _currentProfileMode;


        /// <summary>
        /// When set, the touch probe function is added to the receive list, and both touch probe
        /// positions and the touch probe status are added to the transmit list.
        /// </summary>
        public bool TouchProbeChecked
        {
            get
            {
                return _touchProbeChecked;
            }

            set
            {
                if (Equals(value, _touchProbeChecked))
                    return;

                _touchProbeChecked = value;
                OnPropertyChanged("TouchProbeChecked");

                UpdateRecommendedMappings();
            }
        }
        bool _touchProbeChecked;


        /// <summary>
        /// When set, the torque target, torque offset and mode write objects are added to receive,
        /// and the actual torque and mode display are added to transmit, skipping any already
        /// present.
        /// </summary>
        public bool TorqueControlChecked
        {
            get
            {
                return _torqueControlChecked;
            }

            set
            {
                if (Equals(value, _torqueControlChecked))
                    return;

                _torqueControlChecked = value;
                OnPropertyChanged("TorqueControlChecked");

                UpdateRecommendedMappings();
            }
        }
        bool _torqueControlChecked;


        /// <summary>
        /// When set, the operation mode write object is added to receive and its display is added
        /// to transmit.
        /// </summary>
        public bool WriteDriveOperationModeChecked
        {
            get
            {
                return _writeDriveOperationModeChecked;
            }

            set
            {
                if (Equals(value, _writeDriveOperationModeChecked))
                    return;

                _writeDriveOperationModeChecked = value;
                OnPropertyChanged("WriteDriveOperationModeChecked");

                UpdateRecommendedMappings();
            }
        }
        bool _writeDriveOperationModeChecked;


        /// <summary>
        /// Getter-only, so bindings keep the same collection instance and see updates as collection
        /// change events from Clear and Add.
        /// </summary>
        public ObservableCollection<CANopenObject> RecommendedTransmitMappings
        {
            get { return _recommendedTransmitMappings; }
        }


        public ObservableCollection<CANopenObject> RecommendedReceiveMappings
        {
            get { return _recommendedReceiveMappings; }
        }


        public ObservableCollection<CANopenObject> CurrentReceiveMappings
        {
            get { return _currentReceiveMappings; }
        }


        public ObservableCollection<CANopenObject> CurrentTransmitMappings
        {
            get { return _currentTransmitMappings; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The recommended lists are filled here, before any property is set, using the profile
        /// mode's default enum value with all features unchecked.
        /// </summary>
        public EtherCATPDOMappingToolView()
        {
            InitializeComponent();
            UpdateRecommendedMappings();
        }

        #endregion

        #region Public Structs

        /// <summary>
        /// There's no CANOpenObject structure in the DeviceSupport assembly, so use
        /// this structure instead.
        /// </summary>
        public struct CANopenObject
        {
            /// <summary>
            /// <see cref="IDevice"/> is required to get the name of the CANopen object.
            /// </summary>
            public FenveZa.Devices.IDevice Device;

            /// <summary>
            /// CANopen index of the object.
            /// </summary>
            public ushort Index;

            /// <summary>
            /// CANopen subindex of the object.
            /// </summary>
            public byte SubIndex;

            /// <summary>
            /// Formats the index as four upper-case hex digits and the subindex in decimal. For
            /// example, Index 0x6041 with SubIndex 0 gives "6041:0 : " followed by the text from
            /// NameFromObject.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0:X4}:{1} : {2}", Index, SubIndex, NameFromObject());
            }

            /// <summary>
            /// Indices 0x2000 to 0x2FFF are looked up as drive parameters through the device tree.
            /// The listed 0x60xx objects map to fixed resource strings. Any other index yields an
            /// empty string.
            /// </summary>
            string NameFromObject()
            {
                if (Index >= 0x2000 && Index < 0x3000)
                {
                    // EAI Access
                    int Slot = (Index >> 8) & 0xF;
                    // Bits 8 to 11 give the slot, the low byte gives the parameter number and the
                    // subindex gives the menu. For example, 0x2314 with subindex 5 gives slot 3,
                    // parameter 0x14 (20) and menu 5.
                    int PNO = Index & 0xFF;
                    int Menu = SubIndex;

                    // A subindex of 0 names no menu, so it is shown as an invalid mapping.
                    if (Menu == 0)
                        return Properties.SR.EtherCAT_InvalidPdoMapping;

                    FenveZa.Parameters.IParameter Param;
                    // The device's own slot is checked first, so it wins even when that slot is 0.
                    // Otherwise slot 0 means the parent drive, and any other slot means the device
                    // in that slot of the parent drive.
                    if (this.Device.SlotNumber == Slot)
                        Param = Device.Parameter(PNO, Menu);
                    else if (Slot == 0)
                        Param = DeviceControlsHelper.GetOptionParentDrive(Device).Parameter(PNO, Menu);
                    else
                        Param = DeviceControlsHelper.GetOptionParentDrive(Device).Slot(Slot).Device.Parameter(PNO, Menu);

                    // A lookup that finds no parameter is also shown as an invalid mapping.
                    if (Param != null)
                        return Param.Caption;
                    else
                        return Properties.SR.EtherCAT_InvalidPdoMapping;
                }

                // Every object built by UpdateRecommendedMappings has one of these indices, so its
                // name comes from resources without reading Device.
                switch (Index)
                {
                    case 0x6040:
                        return Properties.SR.CiA402Object0x6040;
                    case 0x6041:
                        return Properties.SR.CiA402Object0x6041;
                    case 0x6042:
                        return Properties.SR.CiA402Object0x6042;
                    case 0x6044:
                        return Properties.SR.CiA402Object0x6044;
                    case 0x6060:
                        return Properties.SR.CiA402Object0x6060;
                    case 0x6061:
                        return Properties.SR.CiA402Object0x6061;
                    case 0x6064:
                        return Properties.SR.CiA402Object0x6064;
                    case 0x6071:
                        return Properties.SR.CiA402Object0x6071;
                    case 0x6077:
                        return Properties.SR.CiA402Object0x6077;
                    case 0x607A:
                        return Properties.SR.CiA402Object0x607A;
                    case 0x60B2:
                        return Properties.SR.CiA402Object0x60B2;
                    case 0x60B8:
                        return Properties.SR.CiA402Object0x60B8;
                    case 0x60B9:
                        return Properties.SR.CiA402Object0x60B9;
                    case 0x60BA:
                        return Properties.SR.CiA402Object0x60BA;
                    case 0x60BB:
                        return Properties.SR.CiA402Object0x60BB;
                    case 0x60F4:
                        return Properties.SR.CiA402Object0x60F4;
                    // Unknown objects show their index and subindex with an empty name.
                    default:
                        return "";
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Current mappings are read before the base handling runs, and only when the new device's
        /// value provider is a connection that is already online. Otherwise the current lists keep
        /// what they held.
        /// </summary>
        protected override async Task OnDeviceChanged(FenveZa.Devices.IDevice oldDevice, FenveZa.Devices.IDevice newDevice)
        {
            if (newDevice != null)
            {
                IConnection connection = newDevice.ValueProvider as IConnection;
                if (connection != null && connection.IsOnline)
                {
                    await UpdateCurrentMappings(connection);
                }
            }

            await base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// Only the Connected state triggers a read, through the current Device's connection; other
        /// states pass straight to the base class.
        /// </summary>
        protected override async Task OnOnlineStateChanged(object sender, OnlineState state)
        {
            if (state == OnlineState.Connected)
            {
                IConnection connection = Device.ValueProvider as IConnection;
                if (connection != null)
                {
                    await UpdateCurrentMappings(connection);
                }
            }

            await base.OnOnlineStateChanged(sender, state);
        }

        /// <summary>
        /// Reads the drive's mappings in four dependent rounds, each request built from the
        /// previous response. The current lists are cleared only after all four responses have
        /// arrived.
        /// </summary>
        async Task UpdateCurrentMappings(IConnection connection)
        {
            using (CommsServer.ASynchronousCommsUser CommsUser = new CommsServer.ASynchronousCommsUser())
            {
                Protocol protocol;
                // A missing or IP address uses the Ethernet protocol and an RTU address the
                // default RTU protocol. Any other address uses the custom protocol registered for
                // it, falling back to default RTU when none is found.
                if (connection.Settings.Address == null || connection.Settings.Address.IsIPAddress)
                {
                    protocol = Protocol.EthernetProtocol();
                }
                else if (connection.Settings.Address.IsRTUAddress)
                {
                    protocol = Protocol.DefaultRTUProtocol();
                }
                else
                {
                    Protocol customProtocol = CustomProtocolManager.GetProtocolForAddress(connection.Settings.Address);
                    protocol = customProtocol == null ? Protocol.DefaultRTUProtocol() : customProtocol;
                }

                // If the protocol cannot be started, the method ends with the current lists
                // untouched.
                if (protocol != null && CommsUser.Go(protocol) == T_STATUS.E_OK)
                {
                    // Round one reads subindex 0 of 0x1C12 and 0x1C13, which give the number of
                    // receive and transmit PDO assignments.
                    List<ParameterID> ParametersToRead = new List<ParameterID>() {
                        ParameterID.CANDictionaryObject(0x1C12, 0),
                        ParameterID.CANDictionaryObject(0x1C13, 0),
                    };
                    ECMPReadRequest CommRequest = new ECMPReadRequest(ParametersToRead);

                    ECMPReadResponse CommsResponse = await AsyncEcmpRead(CommsUser, connection.Settings.Address, CommRequest);
                    // Values are taken by position, with the receive count first, matching the
                    // request order above.
                    uint NumReceiveSyncManagerAssignments = CommsResponse.ParameterValues[0].Value.UINTData;
                    uint NumTransmitSyncManagerAssignments = CommsResponse.ParameterValues[1].Value.UINTData;

                    // Round two reads every assigned PDO object index, receive assignments first.
                    // For example, counts of 1 and 2 request 0x1C12:1, 0x1C13:1 and 0x1C13:2.
                    ParametersToRead = new List<ParameterID>();
                    for (int i = 1; i <= NumReceiveSyncManagerAssignments; i++)
                    {
                        ParametersToRead.Add(ParameterID.CANDictionaryObject(0x1C12, i));
                    }
                    for (int i = 1; i <= NumTransmitSyncManagerAssignments; i++)
                    {
                        ParametersToRead.Add(ParameterID.CANDictionaryObject(0x1C13, i));
                    }
                    CommRequest = new ECMPReadRequest(ParametersToRead);

                    ECMPReadResponse SyncManagerAssignmentsRsp = await AsyncEcmpRead(CommsUser, connection.Settings.Address, CommRequest);

                    // Round three reads subindex 0 of each assigned PDO, which is its entry count,
                    // in the same order as the assignments.
                    ParametersToRead = new List<ParameterID>();
                    foreach (var p in SyncManagerAssignmentsRsp.ParameterValues)
                    {
                        ParametersToRead.Add(ParameterID.CANDictionaryObject((int)p.Value.UINTData, 0));
                    }
                    CommRequest = new ECMPReadRequest(ParametersToRead);

                    CommsResponse = await AsyncEcmpRead(CommsUser, connection.Settings.Address, CommRequest);
                    // The first NumReceiveSyncManagerAssignments counts belong to receive PDOs and
                    // the rest to transmit PDOs. For example, counts 2, 3 and 1 with one receive
                    // assignment give 2 receive mappings and 4 transmit mappings.
                    uint NumReceiveMappings = 0;
                    for (int i = 0; i < NumReceiveSyncManagerAssignments; i++)
                    {
                        NumReceiveMappings += CommsResponse.ParameterValues[i].Value.UINTData;
                    }
                    uint NumTransmitMappings = 0;
                    for (int i = (int)NumReceiveSyncManagerAssignments; i < NumReceiveSyncManagerAssignments + NumTransmitSyncManagerAssignments; i++)
                    {
                        NumTransmitMappings += CommsResponse.ParameterValues[i].Value.UINTData;
                    }

                    // Round four reads entries 1 up to the count of every PDO in assignment order,
                    // so all receive entries come before all transmit entries; the example above
                    // reads six.
                    ParametersToRead = new List<ParameterID>();
                    for (int i = 0; i < SyncManagerAssignmentsRsp.ParameterValues.Count; i++)
                    {
                        var p = SyncManagerAssignmentsRsp.ParameterValues[i];
                        for (int j = 1; j <= CommsResponse.ParameterValues[i].Value.UINTData; j++)
                        {
                            ParametersToRead.Add(ParameterID.CANDictionaryObject((int)p.Value.UINTData, j));
                        }
                    }                                       
                    CommRequest = new ECMPReadRequest(ParametersToRead);

                    CommsResponse = await AsyncEcmpRead(CommsUser, connection.Settings.Address, CommRequest);

                    // Clearing happens only after every read has completed, so a read that throws
                    // leaves the previous lists in place.
                    _currentReceiveMappings.Clear();
                    _currentTransmitMappings.Clear();

                    int mappingIndex = 0;
                    // mappingIndex carries over into the transmit loop, which starts right after
                    // the last receive entry.
                    for (mappingIndex = 0; mappingIndex < NumReceiveMappings; mappingIndex++)
                    {
                        ParameterValueAndStatus ParameterValue = CommsResponse.ParameterValues[mappingIndex];
                        // Each entry packs the index in the top 16 bits and the subindex in the
                        // next byte, and the low byte is dropped. For example, 0x60400010 gives
                        // 0x6040:0.
                        _currentReceiveMappings.Add(new CANopenObject()
                        {
                            Device = base.Device,
                            Index = (ushort)(ParameterValue.Value.UINTData >> 16),
                            SubIndex = (byte)((ParameterValue.Value.UINTData >> 8) & 0xFF),
                        });
                    }
                    // Transmit entries are decoded the same way from the rest of the response.
                    for (; mappingIndex < NumReceiveMappings + NumTransmitMappings; mappingIndex++)
                    {
                        ParameterValueAndStatus ParameterValue = CommsResponse.ParameterValues[mappingIndex];
                        _currentTransmitMappings.Add(new CANopenObject()
                        {
                            Device = base.Device,
                            Index = (ushort)(ParameterValue.Value.UINTData >> 16),
                            SubIndex = (byte)((ParameterValue.Value.UINTData >> 8) & 0xFF),
                        });
                    }

                    // The using block disposes the comms user whether or not this line is reached.
                    CommsUser.Stop();
                }
            }
        }

        /// <summary>
        /// Turns one callback-based read into an awaitable task, with the response handler
        /// completing a TaskCompletionSource. Returns null without waiting when Read does not
        /// report E_OK.
        /// </summary>
        async Task<ECMPReadResponse> AsyncEcmpRead(ASynchronousCommsUser commsUser, CommsAddress address, ECMPReadRequest request)
        {
            TaskCompletionSource<CommsServer.ECMPReadResponse> tcs = new TaskCompletionSource<CommsServer.ECMPReadResponse>();
            CommsServer.ASynchronousCommsUser.ResponseHandler handler = new CommsServer.ASynchronousCommsUser.ResponseHandler(
                (CommsServer.ASynchronousCommsUser cu, Object rsp, CommsServer.T_RESPONSE_STATUS s) =>
                {
                    // A non-OK status, a null response or a response of another type faults the
                    // task with a CommsServerException, which is raised at the caller's await.
                    if (s != CommsServer.T_RESPONSE_STATUS.E_OK || rsp == null || !(rsp is CommsServer.ECMPReadResponse))
                    {
                        tcs.TrySetException(new CommsServer.CommsServerException("Bad ECMP Response"));
                    }
                    else
                    {
                        // The TrySet calls leave an already completed task unchanged, so a second
                        // callback to this handler cannot throw.
                        tcs.TrySetResult(rsp as CommsServer.ECMPReadResponse);
                    }
                });
            // The handler is attached before Read, so a response raised during or right after the
            // call is not missed.
            commsUser.Response += handler;

            ECMPReadResponse response = null;
            if (commsUser.Read(address, request) == CommsServer.T_STATUS.E_OK)
            {
                response = await tcs.Task;
            }

            // Detaching stops this handler from receiving responses to later reads on the same
            // comms user.
            commsUser.Response -= handler;

            return response;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// EtherCAT Mapping Tool specific. Works out the recommended mappings based
        /// on the selected profile mode and selected features (touch probe, torque control...).
        /// </summary>
        void UpdateRecommendedMappings()
        {
            // Fresh local lists are built first and copied into the bound collections at the end.
            List<CANopenObject> ReceiveMappings = new List<CANopenObject>();
            List<CANopenObject> TransmitMappings = new List<CANopenObject>();

            // Common to all profile modes
            CANopenObject ControlWord = new CANopenObject() { Device = this.Device, Index = 0x6040, SubIndex = 0 };
            CANopenObject StatusWord = new CANopenObject() { Device = this.Device, Index = 0x6041, SubIndex = 0 };

            // Position control specific
            CANopenObject ActualPosition = new CANopenObject() { Device = this.Device, Index = 0x6064, SubIndex = 0 };
            CANopenObject TargetPosition = new CANopenObject() { Device = this.Device, Index = 0x607A, SubIndex = 0 };

            // Velocity control specific
            CANopenObject TargetVelocity = new CANopenObject() { Device = this.Device, Index = 0x6042, SubIndex = 0 };
            CANopenObject ActualVelocity = new CANopenObject() { Device = this.Device, Index = 0x6044, SubIndex = 0 };

            // Torque control specific
            CANopenObject ActualTorque = new CANopenObject() { Device = this.Device, Index = 0x6077, SubIndex = 0 };
            CANopenObject TargetTorque = new CANopenObject() { Device = this.Device, Index = 0x6071, SubIndex = 0 };

            // Touch probe features
            CANopenObject TouchProbeFunction = new CANopenObject() { Device = this.Device, Index = 0x60B8, SubIndex = 0 };
            CANopenObject TouchProbePositivePositionR1 = new CANopenObject() { Device = this.Device, Index = 0x60BA, SubIndex = 0 };
            CANopenObject TouchProbeNegativePositionR1 = new CANopenObject() { Device = this.Device, Index = 0x60BB, SubIndex = 0 };
            CANopenObject TouchProbeStatus = new CANopenObject() { Device = this.Device, Index = 0x60B9, SubIndex = 0 };

            // Torque offset
            CANopenObject TorqueOffset = new CANopenObject() { Device = this.Device, Index = 0x60B2, SubIndex = 0 };

            // Modes of operation
            CANopenObject DriveOperationModeDisplay = new CANopenObject() { Device = this.Device, Index = 0x6061, SubIndex = 0 };
            CANopenObject DriveOperationModeWrite = new CANopenObject() { Device = this.Device, Index = 0x6060, SubIndex = 0 };

            // The control word and status word head every recommendation, whatever the mode or
            // features.
            ReceiveMappings.Add(ControlWord);
		    TransmitMappings.Add(StatusWord);
	        // Only the three cyclic synchronous modes add a target and actual pair; any other
	        // value adds nothing here.
	        switch (CurrentProfileMode)
	        {
	            case EtherCATProfileModes.CYCLIC_SYNC_POSITION:
                    ReceiveMappings.Add(TargetPosition);
		            TransmitMappings.Add(ActualPosition);
		            break;
	            case EtherCATProfileModes.CYCLIC_SYNC_VELOCITY:
                    ReceiveMappings.Add(TargetVelocity);
		            TransmitMappings.Add(ActualVelocity);
		            break;
	            case EtherCATProfileModes.CYCLIC_SYNC_TORQUE:
                    ReceiveMappings.Add(TargetTorque);
		            TransmitMappings.Add(ActualTorque);
		            break;
	        }

            // Contains compares every field of the struct, including the Device reference. All
            // entries here share this.Device, so duplicates are caught by index and subindex.
            if (TouchProbeChecked)
            {
                if (!TransmitMappings.Contains(TouchProbePositivePositionR1))
                    TransmitMappings.Add(TouchProbePositivePositionR1);
                if (!TransmitMappings.Contains(TouchProbeNegativePositionR1))
                    TransmitMappings.Add(TouchProbeNegativePositionR1);
                if (!TransmitMappings.Contains(TouchProbeStatus))
                    TransmitMappings.Add(TouchProbeStatus);
                if (!ReceiveMappings.Contains(TouchProbeFunction))
                    ReceiveMappings.Add(TouchProbeFunction);
            }

            // Objects the torque mode already added are skipped. For example, CYCLIC_SYNC_TORQUE
            // with this option gives receive ControlWord, TargetTorque, DriveOperationModeWrite
            // and TorqueOffset, and transmit StatusWord, ActualTorque and
            // DriveOperationModeDisplay.
            if (TorqueControlChecked)
            {
                if (!TransmitMappings.Contains(DriveOperationModeDisplay))
                    TransmitMappings.Add(DriveOperationModeDisplay);
                if (!TransmitMappings.Contains(ActualTorque))
                    TransmitMappings.Add(ActualTorque);
                if (!ReceiveMappings.Contains(DriveOperationModeWrite))
                    ReceiveMappings.Add(DriveOperationModeWrite);
                if (!ReceiveMappings.Contains(TargetTorque))
                    ReceiveMappings.Add(TargetTorque);
                if (!ReceiveMappings.Contains(TorqueOffset))
                    ReceiveMappings.Add(TorqueOffset);
            }

            // Both objects may already be present from torque control, in which case nothing is
            // added.
            if (WriteDriveOperationModeChecked)
            {
                if (!TransmitMappings.Contains(DriveOperationModeDisplay))
                    TransmitMappings.Add(DriveOperationModeDisplay);
                if (!ReceiveMappings.Contains(DriveOperationModeWrite))
                    ReceiveMappings.Add(DriveOperationModeWrite);
            }

	        // The collections are cleared and refilled in place, so the displayed order follows
	        // the order built above.
	        RecommendedTransmitMappings.Clear();
            foreach (var item in TransmitMappings)
            {
                RecommendedTransmitMappings.Add(item);
            }

            RecommendedReceiveMappings.Clear();
            foreach (var item in ReceiveMappings)
            {
                RecommendedReceiveMappings.Add(item);
            }
        }

        #endregion
    }
}
