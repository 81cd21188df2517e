#nullable disable
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.PositionInterfaces;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class FeedbackInterfaceManager : INotifyPropertyChanged
    {
        // Values relating to the RFC mode (ie sensorless or from feedback)
        private const int SensorlessMode = 1;
        private const int FeedbackMode = 0;

        private FenveZa.Devices.IDevice _device;
        private PositionInterfaceModel _selectedInterface;
        /// <summary>
        /// One entry per option slot, holding the product value of the fitted module, or 0 when the
        /// slot is empty. It lets an unchanged slot skip rebuilding its models.
        /// </summary>
        private readonly int[] _slotIdentifiers = new int[4];

        public FeedbackInterfaceManager(IDevice device)
        {
            // Created before Initialise, because refreshing the interfaces fills this collection.
            AvailableInterfaces = new ObservableCollection<PositionInterfaceModel>();

            Initialise(device);
        }

        public IParameter SpeedFeedbackSelect { get; private set; }
        public IParameter SpeedFeedbackModeSelect { get; private set; }
        public IParameter SensorlessModeFilter { get; private set; }
        public ObservableCollection<PositionInterfaceModel> AvailableInterfaces { get; }

        /// <summary>
        /// The currently selected interface.
        /// </summary>
        /// <remarks>
        /// If the interface is unselected then this is null.
        /// </remarks>
        public PositionInterfaceModel SelectedInterface
        {
            get => _selectedInterface;
            set
            {
                // Avoids raising a change notification when the same model is assigned again.
                if (Equals(value, _selectedInterface))
                {
                    return;
                }

                _selectedInterface = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The currently included interface that is used as the speed feedback for the drive.
        /// </summary>
        public PositionInterfaceModel SpeedFeedbackInterface
        {
            // The speed feedback interface is the one whose location value equals the select
            // parameter's value. It is null when sensorless is active or the parameter is absent.
            get => SpeedFeedbackSelect is null || IsSensorlessActive ? null : AvailableInterfaces.FirstOrDefault(inter => (PValue)inter.Location.ParValueAsInt == SpeedFeedbackSelect.Value);
            set
            {
                if (value is not null)
                {
                    value.ActivateInterface();
                }
                else
                {
                    // Clearing the speed feedback interface switches the drive to sensorless
                    // control.
                    SetSpeedFeedbackParameters(FeedbackSource.Sensorless);
                }

                Requery();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// If the current RFC mode supports position feedback.
        /// </summary>
        /// <remarks>
        /// The values <see cref="SpeedFeedbackSelect.Visible"/> and <see cref="SpeedFeedbackModeSelect.Visible"/>
        /// are live properties, and are therefore safe.
        /// </remarks>
        public bool IsFeedbackSupported => SpeedFeedbackSelect?.Visible == true && SpeedFeedbackModeSelect?.Visible == true;

        /// <summary>
        /// If the current RFC mode is sensorless.
        /// </summary>
        /// <remarks>
        /// The values <see cref="SpeedFeedbackModeSelect.Visible"/> and <see cref="SpeedFeedbackModeSelect.Value"/>
        /// are live properties, and are therefore safe.
        /// </remarks>
        public bool IsSensorlessActive => SpeedFeedbackModeSelect?.Visible == true && SpeedFeedbackModeSelect.Value != (PValue)0m;

        /// <summary>
        /// If there is any valid feedback interfaces in the list.
        /// </summary>
        public bool AnyValidInterfaces => AvailableInterfaces.Count > 0;

        /// <summary>
        /// Autmoatically sets the interface that the supplied device is plugged into.
        /// </summary>
        /// <param name="encoder">The encoder device.</param>
        /// <returns><c>true</c> if the operation was a success, <c>false</c> otherwise.</returns>
        public bool SetEncoder(IEncoderMotorFeedback encoder)
        {
            FeedbackSource source = GetEncoderFeedbackSource(encoder);

            if (source is not FeedbackSource.None)
            {
                if (IsFeedbackSourceAvailable(source, out PositionInterfaceModel iface))
                {
                    SelectedInterface = iface;
                }
                else
                {
                    // The encoder names an interface the drive does not offer, so the selection is
                    // left unchanged.
                    return false;
                }
            }
            else
            {
                // First we check if set to sensorless, if it is, pick the first valid feedback interface and try to use that. Note this will be null if the list is empty.
                SpeedFeedbackInterface ??= AvailableInterfaces.FirstOrDefault();

                // Speed feedback interface can be null if sensorless is set. In this case, we set the selected interface to it, which will keep it null.
                // This will produce an encoder specific warning later in the workflow
                if (SpeedFeedbackInterface is not null)
                {
                    SelectedInterface = SpeedFeedbackInterface;
                }
            }

            SelectedInterface?.SubmitSettingsFromEncoderDevice(encoder);
            // True only when an interface ended up selected and received the encoder's settings.
            return SelectedInterface is not null;
        }

        /// <summary>
        /// Requeries all live properties.
        /// </summary>
        public void Requery()
        {
            foreach (PositionInterfaceModel model in AvailableInterfaces)
            {
                model.Requery();
            }

            OnPropertyChanged(nameof(AnyValidInterfaces));
            OnPropertyChanged(nameof(SpeedFeedbackInterface));
            OnPropertyChanged(nameof(IsSensorlessActive));
            OnPropertyChanged(nameof(IsFeedbackSupported));
        }

        /// <summary>
        /// Sets the parameters on the device that determines the speed feedback source.
        /// </summary>
        /// <param name="source">The <see cref="FeedbackSource"/> that should be used when setting values.</param>
        public void SetSpeedFeedbackParameters(FeedbackSource source)
        {
            if (SpeedFeedbackModeSelect is null || SpeedFeedbackSelect is null)
            {
                return;
            }

            if (source is FeedbackSource.Sensorless)
            {
                // Sensorless only changes the mode. The feedback source parameter keeps its last
                // value.
                SpeedFeedbackModeSelect.Value = (PValue)1m;
            }
            else
            {
                SpeedFeedbackModeSelect.Value = (PValue)0m;
                // The enum's integer value is written directly as the parameter value.
                SpeedFeedbackSelect.Value = (PValue)(int)source;
            }

            // The mode and source changes alter the computed properties, so bindings are
            // refreshed.
            Requery();
        }

        /// <summary>
        /// This class is not IDisposable, so this must be called explicitly. Otherwise the drive
        /// and parameter events keep this manager alive and keep calling it.
        /// </summary>
        public void Dispose()
        {
            if (_device is IDrive drive)
            {
                drive.PropertyChanged -= OnDrivePropertyChanged;
                drive.SlotChanged -= OnDriveSlotChanged;
            }

            if (SpeedFeedbackSelect is not null)
            {
                SpeedFeedbackSelect.PropertyChanged -= OnFeedbackSelectPropertyChanged;
            }
        }

        /// <summary>
        /// A value change made elsewhere alters which interface is the speed feedback, so the
        /// bindings are refreshed.
        /// </summary>
        private void OnFeedbackSelectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                Requery();
            }
        }

        private void OnDrivePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDrive.Mode))
            {
                RefreshPotentialInterfaces();
            }
        }

        private void OnDriveSlotChanged(object sender, SlotChangedEventArgs e)
        {
            // Any change with an old option first removes that slot's models. Interfaces are then
            // read from the slot for whatever is now fitted.
            if (e.OldOption is not null)
            {
                RemoveInterfaceModelsInSlotNumber(e.SlotNumber);
            }

            AddInterfacesFromSlot(_device.Slot(e.SlotNumber));

            Requery();
        }

        private static FeedbackSource GetEncoderFeedbackSource(IEncoderMotorFeedback encoder)
        {
            if (encoder.TryFindEntryItemByName(PositionInterfaceModel.AttachedInterfaceKey, out MechanicalDeviceInfoStringItem item))
            {
                FeedbackSourceConverter.TryConvert(item.Value, out FeedbackSource source);
                return source;
            }

            return FeedbackSource.None;
        }

        /// <summary>
        /// Sees if the requested feedback source is allowed to be set by the parameters (i.e. a Slot isn't required).
        /// </summary>
        /// <param name="source">The requested source.</param>
        /// <param name="positionInterface">The corresponding <see cref="PositionInterfaceModel"/> in case it needs to be activated.</param>
        /// <returns><c>true</c> if the operation was a success, <c>false</c> otherwise.</returns>
        private bool IsFeedbackSourceAvailable(FeedbackSource source, out PositionInterfaceModel positionInterface)
        {
            // Returns the first interface whose source matches, or null if there is none.
            positionInterface = AvailableInterfaces.FirstOrDefault(ai => ai.SourceEnum == source);
            return positionInterface is not null;
        }

        private void Initialise(FenveZa.Devices.IDevice newDevice)
        {
            _device = newDevice;
            // With no device, the parameters stay null and the list stays empty. Members that read
            // the parameters return early or yield null or false.
            if (_device is null)
            {
                return;
            }

            SpeedFeedbackSelect = _device.Parameter("MotorControlFbck");
            if (SpeedFeedbackSelect is not null)
            {
                SpeedFeedbackSelect.PropertyChanged += OnFeedbackSelectPropertyChanged;
            }

            SpeedFeedbackModeSelect = _device.Parameter("RfcFbckMode");
            SensorlessModeFilter = _device.Parameter("SensorlessModeFilter");

            if (newDevice is IDrive drive)
            {
                drive.PropertyChanged += OnDrivePropertyChanged;
                drive.SlotChanged += OnDriveSlotChanged;
            }

            RefreshPotentialInterfaces();
        }

        private void RefreshPotentialInterfaces()
        {
            // Position Feedback interfaces will be from these 3 sources:
            // 1) Parameters 11.23 and 11.28 (present if the parameters are visible in the menus)
            // 2) Slot 1 on the drive
            // 3) a device connected to the encoder port of a Gateway (present on gateways and certain 6xxxx based drives)
            List<PositionInterfaceLocation> newInterfaceLocations = new List<PositionInterfaceLocation>();

            IParameter first = _device.Parameter("P1DeviceType");
            if (first is not null && first.Visible)
            {
                int? slotNumber = first.ParentMenu?.SlotNumber;
                // Onboard positions are listed only when the parameter's menu belongs to slot 0,
                // the drive itself.
                if (slotNumber == 0)
                {
                    newInterfaceLocations.Add(new PositionInterfaceLocation(0, 1));
                }
            }

            IParameter second = _device.Parameter("P2DeviceType");
            if (second is not null && second.Visible)
            {
                int? slotNumber = second.ParentMenu?.SlotNumber;
                if (slotNumber == 0)
                {
                    newInterfaceLocations.Add(new PositionInterfaceLocation(0, 2));
                }
            }

            RemoveInterfaceModelsInSlotNumber(0);
            foreach (PositionInterfaceLocation loc in newInterfaceLocations)
            {
                AddInterfaceModel(_device, loc);
            }

            List<ISlot> slots = _device?.Slots?.ToList();
            if (slots is null)
            {
                return;
            }

            foreach (ISlot slot in slots)
            {
                if (slot.Device is not null && AddInterfacesFromSlot(slot))
                {
                    PopulateSlotIdentifier(slot);
                }
            }

            // set the selected interface
            SelectedInterface = AvailableInterfaces?.FirstOrDefault(i => i.Location.ParValueAsInt == (SpeedFeedbackSelect?.Value.AsInt ?? 1));
            Requery();
        }

        private bool AddInterfacesFromSlot(ISlot slot)
        {
            if (slot is null)
            {
                return false;
            }

            if (slot.Device is null)
            {
                RemoveInterfaceModelsInSlotNumber(slot.Number);
                // An empty slot clears its models and identifier, and still counts as handled.
                return true;
            }

            IDevice slotDevice = slot.Device;
            int mSlotIndex = slot.Number;
            // Slot numbers are 1-based, so slot N uses entry N-1. When the slot holds the same
            // product as last recorded, its models are kept rather than rebuilt and the method
            // returns false, so the caller does not record the slot again.
            if (_slotIdentifiers[mSlotIndex - 1] == slotDevice.Classifier.Product.Value)
            {
                return false;
            }

            RemoveInterfaceModelsInSlotNumber(slot.Number);
            // Only family 100 modules add interfaces, at positions 1 and 2. The slot count is
            // passed to each location.
            if (slotDevice is not null && FenveZa.Devices.Products.IsFamily(slotDevice.Classifier, 100))
            {
                List<PositionInterfaceLocation> newInterfaceLocations = new()
                {
                    new PositionInterfaceLocation(slot.Number, 1, _device.Slots.Count()),
                    new PositionInterfaceLocation(slot.Number, 2, _device.Slots.Count()),
                };

                foreach (PositionInterfaceLocation loc in newInterfaceLocations)
                {
                    AddInterfaceModel(slotDevice, loc);
                }

                PopulateSlotIdentifier(slot);
            }

            return true;
        }

        private void AddInterfaceModel(IDevice device, PositionInterfaceLocation loc)
        {
            PositionInterfaceModel model = new(device, loc, this);

            // A model without an encoder type parameter is discarded, so the device does not offer
            // that position.
            if (model.EncoderTypeParameter is not null)
            {
                // Keeps the list ordered by slot number. The new model goes before the first model
                // in a higher slot, so it follows any from the same slot. For slots [0, 0, 2], a
                // slot 1 model is inserted at index 2.
                int index = AvailableInterfaces.ToList().FindIndex(p => p.Location.SlotNumber > loc.SlotNumber);

                if (index != -1)
                {
                    AvailableInterfaces.Insert(index, model);
                }
                else
                {
                    AvailableInterfaces.Add(model);
                }
            }
        }

        private void RemoveInterfaceModelsInSlotNumber(int slotNumber)
        {
            HashSet<PositionInterfaceModel> interfacesToRemove = new HashSet<PositionInterfaceModel>();
            foreach (PositionInterfaceModel iface in AvailableInterfaces)
            {
                if (iface.Location.SlotNumber == slotNumber)
                {
                    interfacesToRemove.Add(iface);
                }
            }

            if (interfacesToRemove.Any())
            {
                foreach (PositionInterfaceModel removal in interfacesToRemove)
                {
                    AvailableInterfaces.Remove(removal);
                }
            }

            RemoveSlotIdentifier(slotNumber);
        }

        private void RemoveSlotIdentifier(int slotNumber)
        {
            try
            {
                // Slot numbers outside 1 to 4 are ignored here.
                _slotIdentifiers[slotNumber - 1] = 0;
            }
            catch (IndexOutOfRangeException)
            {
            }
        }

        private void PopulateSlotIdentifier(ISlot slot)
        {
            try
            {
                if (slot is not null)
                {
                    // An empty slot records 0.
                    _slotIdentifiers[slot.Number - 1] = slot.Device?.Classifier.Product.Value ?? 0;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
