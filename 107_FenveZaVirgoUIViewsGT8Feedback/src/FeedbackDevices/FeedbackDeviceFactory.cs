/*
 * Builds the ordered list of feedback devices shown by the feedback view. Drive P1 comes first,
 * then drive P2 when the drive exposes a visible P2DeviceType parameter. Last come two position
 * interfaces for each occupied option slot whose product value lies outside 200–299. Setup tabs
 * are gathered through [ImportMany] in the constructor, and each drive device is paired with the
 * first tab that accepts it. Every position interface view model shares the FeedbackViewModel
 * passed in.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.FeedbackDevices
{
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Slots;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Enums;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;

    /// <summary>
    /// Creates feedback devices for the drive including auxiliary options as well as optional local connections.
    /// </summary>
    internal class FeedbackDeviceFactory
    {
        private readonly FeedbackViewModel _feedbackViewModel;

        [ImportMany]
        private IEnumerable<IEncoderSetupTab> _setupTabs;

        public FeedbackDeviceFactory(FeedbackViewModel feedbackViewModel)
        {
            // _setupTabs is assigned only through the [ImportMany] import, so this call must come
            // before CreateFeedbackDevices uses SelectDeviceSetupTab.
            IoC.SatisfyImports(this);
            _feedbackViewModel = feedbackViewModel;
        }

        internal ObservableCollection<FeedbackDevice> CreateFeedbackDevices()
        {
            var result = new ObservableCollection<FeedbackDevice>();

            var driveP1FeedbackDevice = new FeedbackDevice(
                "DRIVEP1",
                new PositionInterfaceViewModel(PositionInterfaceIdentifier.DriveP1, _feedbackViewModel),
                Strings.DriveFeedbackDeviceText + " P1",
                null,
                string.Format(Strings.DriveFeedbackDescription, 1)
                );
            // SetupUI stays null when no imported tab accepts the device.
            driveP1FeedbackDevice.SetupUI = SelectDeviceSetupTab(driveP1FeedbackDevice);
            result.Add(driveP1FeedbackDevice);

            if (HasSecondInterface())
            {
                var driveP2FeedbackDevice = new FeedbackDevice(
                    "DRIVEP2",
                    new PositionInterfaceViewModel(PositionInterfaceIdentifier.DriveP2, _feedbackViewModel),
                    Strings.DriveFeedbackDeviceText + " P2",
                    null,
                    string.Format(Strings.DriveFeedbackDescription, 2)
                    );
                driveP2FeedbackDevice.SetupUI = SelectDeviceSetupTab(driveP2FeedbackDevice);
                result.Add(driveP2FeedbackDevice);
            }

            // Slot devices are appended after the drive devices, so the collection order is P1,
            // then P2, then slots in the order the Slots sequence yields them.
            AddFeedbackDevicesForSlots(result);

            return result;
        }


        /// <summary>
        /// Find the first setup tab available for the device
        /// </summary>
        private IEncoderSetupTab SelectDeviceSetupTab(FeedbackDevice device)
        {
            // Import order decides the winner when several tabs accept a device. DriveP1EncoderTab
            // accepts only Id "DRIVEP1", and DriveP2EncoderTab accepts only "DRIVEP2".
            return _setupTabs.FirstOrDefault(t => t.IsAvailable(device));
        }

        private bool HasSecondInterface()
        {
            // A drive without this parameter gives null, and a hidden parameter also counts as
            // having no second interface.
            var lSecondInterfaceAvailable = _feedbackViewModel.ViewData.Parameter("P2DeviceType");
            return ((lSecondInterfaceAvailable != null) && lSecondInterfaceAvailable.Visible);
        }

        /// <summary>
        /// Find position interface modules in any slot and add their interfaces
        /// </summary>
        private void AddFeedbackDevicesForSlots(ObservableCollection<FeedbackDevice> feedbackDevices)
        {
            // Find slots with devices in them:
            foreach (var slot in _feedbackViewModel.ViewData.Slots.Where(slot => slot.Device != null))
            {
                // Modules whose product value lies in 200–299 are skipped; any other occupied slot
                // contributes its two interfaces.
                if (!ModuleAFeedbackDevice(slot.Device.Classifier.Product))
                {
                    // Slot numbers outside 1–4 give an empty list, so such slots add nothing.
                    var positionInterfaces = SelectSlotPositionInterfaceId(slot.Number);
                    foreach (var positionInterface in positionInterfaces)
                    {
                        // Both interfaces of one slot share an Id such as "SLOT2", while Text is
                        // the enum name, such as "Slot2P1". SetupUI is left unset for slot
                        // devices.
                        feedbackDevices.Add(new FeedbackDevice(
                            "SLOT" + slot.Number,
                            positionInterface,
                            positionInterface.InterfaceId.ToString(),
                            null,
                            string.Format("Feedback is connected via position interface {0} for option module {1} on slot {2}", positionInterface.InterfaceId, slot.Number, slot.Device.Classifier.DeviceName)));
                    }
                }
            }
        }

        private static bool ModuleAFeedbackDevice(IProduct type)
        {
            // A slot device with no product aborts the whole CreateFeedbackDevices call with this
            // exception.
            if (type == null)
                throw new System.NullReferenceException("Type identifier can not be null");
            int id = type.Value;
            // Exclusive bounds: 200 and 299 match, while 199 and 300 do not.
            return (id > 199 && id < 300);
        }

        private IEnumerable<PositionInterfaceViewModel> SelectSlotPositionInterfaceId(int slotNumber)
        {
            var result = new List<PositionInterfaceViewModel>();
            // Each of slots 1–4 yields its P1 interface followed by its P2 interface.
            switch (slotNumber)
            {
                case 1:
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot1P1, _feedbackViewModel));
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot1P2, _feedbackViewModel));
                    break;
                case 2:
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot2P1, _feedbackViewModel));
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot2P2, _feedbackViewModel));
                    break;
                case 3:
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot3P1, _feedbackViewModel));
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot3P2, _feedbackViewModel));
                    break;
                case 4:
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot4P1, _feedbackViewModel));
                    result.Add(new PositionInterfaceViewModel(PositionInterfaceIdentifier.Slot4P2, _feedbackViewModel));
                    break;
            }

            return result;
        }
    }
}
