/*
 * Builds the feedback page when its view is initialised. The motor control and feedback mode
 * models are created on the tool's ParameterSource, then the list of position interfaces the drive
 * offers, a feedback device collection over them, and the devices restored from the saved encoder
 * selection. The interface chosen for motor control follows its parameter through PropertyChanged.
 * Interface configuration changes set Modified. Committing marks every device IsCommitting for the
 * span of the commit; once committed, it writes the device selection to Settings and clears
 * Modified.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.FeedbackSetup.Models;
using FenveZa.FeedbackSetup.PositionInterfaces;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.FeedbackSetup.ViewModels
{
    /// <summary>
    /// The feedback page of a drive: its position interfaces (the drive's P1 and P2 and each SI-Encoder option's),
    /// the feedback devices set up on them, which interface feeds motor control and whether the motor runs
    /// sensorless. The selection is kept in the settings when the page's data is committed.
    /// </summary>
    public class FeedbackViewModel : ConnectEventfulToolView
    {
        private PositionInterfaceViewModel _motorControlFeedbackInterface;

        public ObservableCollection<PositionInterfaceViewModel> Interfaces { get; } = new ObservableCollection<PositionInterfaceViewModel>();

        public FeedbackDeviceCollection DeviceCollection { get; private set; }

        public MotorControlFeedbackConfigurationModel MotorControlFeedback { get; private set; }

        public FeedbackModeConfigurationViewModel FeedbackMode { get; private set; }

        /// <summary>The interface the motor control feedback parameter selects (null when the drive has no such parameter).</summary>
        public PositionInterfaceViewModel MotorControlFeedbackInterface
        {
            get => _motorControlFeedbackInterface;
            private set
            {
                if (_motorControlFeedbackInterface == value) return;
                _motorControlFeedbackInterface = value;
                OnPropertyChanged(nameof(MotorControlFeedbackInterface));
            }
        }

        public override void OnViewInitialised()
        {
            base.OnViewInitialised();

            MotorControlFeedback = new MotorControlFeedbackConfigurationModel { ParameterSource = ParameterSource };
            FeedbackMode = new FeedbackModeConfigurationViewModel(new RfcFeedbackModeConfigurationModel { ParameterSource = ParameterSource });
            // Subscribed only when the drive has the parameter; each change re-resolves
            // MotorControlFeedbackInterface.
            if (MotorControlFeedback.MotorControlFeedbackParameter != null)
            {
                MotorControlFeedback.MotorControlFeedbackParameter.PropertyChanged += (sender, args) => UpdateMotorControlFeedbackInterface();
            }

            // Interfaces are rebuilt on every initialisation; P1 and P2 sit on the drive itself at
            // slot 0.
            Interfaces.Clear();
            AddInterface(new PositionInterfaceLocation(0, 1), Device.UnderlyingDevice, "P1");
            AddInterface(new PositionInterfaceLocation(0, 2), Device.UnderlyingDevice, "P2");
            // Slot 0 is excluded so only option slots count. Example: an SiEncoder in slot 3 with
            // no caption is listed as "Slot 3" at location (3, 1).
            foreach (var slot in Device.Slots.Values.Where(slot => slot.SlotNumber > 0 && slot.Device?.UnderlyingDevice?.Classifier?.IsOneOf(Products.SiEncoder) == true))
            {
                AddInterface(new PositionInterfaceLocation(slot.SlotNumber, 1), slot.Device.UnderlyingDevice, slot.Caption ?? $"Slot {slot.SlotNumber}");
            }

            // The collection, the motor control interface and the restored devices all need the
            // finished interface list, so they come after it.
            DeviceCollection = new FeedbackDeviceCollection(Interfaces);
            UpdateMotorControlFeedbackInterface();
            RestoreFeedbackDevices();

            OnPropertyChanged(nameof(DeviceCollection));
            OnPropertyChanged(nameof(MotorControlFeedback));
            OnPropertyChanged(nameof(FeedbackMode));
            // Cleared last so the interface setup and restore do not leave the page marked
            // modified.
            Modified = false;
        }

        public override void OnDataCommitting()
        {
            foreach (var device in DeviceCollection?.Devices ?? Enumerable.Empty<FeedbackDeviceViewModel>())
            {
                // Set on every device before the commit runs and cleared again in OnDataCommitted.
                device.IsCommitting = true;
            }
        }

        public override CommitDataResult OnDataCommitted(CommitDataResult commitResult)
        {
            if (DeviceCollection != null)
            {
                // The selection is saved only after the commit and only once the view has been
                // initialised, since DeviceCollection is null before that.
                PersistentEncodersSettingModel.WriteSelectedEncodersToSettings(Settings, new EncodersSetting(DeviceCollection));
                foreach (var device in DeviceCollection.Devices)
                {
                    device.IsCommitting = false;
                }
            }

            Modified = false;
            return base.OnDataCommitted(commitResult);
        }

        /// <summary>Lists an interface when the drive offers its device type parameter.</summary>
        private void AddInterface(PositionInterfaceLocation location, IDevice hostDevice, string name)
        {
            // The name serves as both of the view model's name arguments.
            var positionInterface = new PositionInterfaceViewModel(location, this, hostDevice, name, name, null);
            // An interface whose device type parameter the drive lacks is left out, so P2 or an
            // option interface can be absent from Interfaces.
            if (positionInterface.EncoderTypeConfigurationVm.DeviceTypeParameter == null)
            {
                return;
            }

            positionInterface.ConfigurationStateChanged += (sender, args) => Modified = true;
            Interfaces.Add(positionInterface);
        }

        private void UpdateMotorControlFeedbackInterface()
        {
            var parameter = MotorControlFeedback?.MotorControlFeedbackParameter;
            // The parameter's integer value is matched against each interface's ParValueAsInt. No
            // match gives null, as does a drive without the parameter.
            MotorControlFeedbackInterface = parameter == null
                ? null
                : Interfaces.FirstOrDefault(i => i.PositionInterfaceLocation.ParValueAsInt == parameter.Value.AsInt);
        }

        /// <summary>
        /// The devices of the saved selection, on the interfaces they were on; without one, a device on each interface
        /// the drive has an encoder type set for.
        /// </summary>
        private void RestoreFeedbackDevices()
        {
            // Null when nothing is saved, which switches the rule used below.
            var saved = PersistentEncodersSettingModel.ReadSelectedEncodersFromSettings(Settings)?.PositionInterfaceSettings;
            foreach (var positionInterface in Interfaces.ToList())
            {
                var setting = saved?.FirstOrDefault(s => s.InterfaceIndex == positionInterface.PositionInterfaceLocation.ParValueAsInt);
                // With a saved selection, a device is made only for interfaces marked InUse, and
                // interfaces missing from the selection are skipped. Without one, a device is made
                // for every interface whose FeedbackType is not None. Example: saved entries with
                // P1 in use and P2 not give a single device on P1.
                if (saved != null ? setting?.InUse != true : positionInterface.FeedbackType == EncoderType.None)
                {
                    continue;
                }

                // The flag stays set while the device is added, placed on its interface and given
                // its saved feedback code, and is cleared afterwards.
                var device = new FeedbackDeviceViewModel(Interfaces) { IsSettingFeedbackDeviceFromSettings = true };
                DeviceCollection.Devices.Add(device);
                device.Interface = positionInterface;
                // Without a saved Uid, no feedback is selected by code.
                if (!string.IsNullOrEmpty(setting?.Uid))
                {
                    device.DatabaseControlViewModel.SelectionViewModel.SetSelectedFeedbackByCode(setting.Uid);
                }

                device.IsSettingFeedbackDeviceFromSettings = false;
            }

            // Selects the first device, or null when none was made.
            DeviceCollection.SelectedDevice = DeviceCollection.Devices.FirstOrDefault();
        }
    }
}
