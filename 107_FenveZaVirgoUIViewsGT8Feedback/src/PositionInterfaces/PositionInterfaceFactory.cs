/*
 * Builds the list of position interface view models for the feedback view: first for the device
 * under view, then for each slot whose device has one of two encoder-module classifiers. Each
 * qualifying device adds an entry for interface 1 and, where supported, interface 2. Each entry
 * gets a PositionInterfaceLocation made from the device's slot number and the interface number. A
 * display name, a description and an optional image URI are derived from the location and the
 * device, and the shared FeedbackViewModel is passed into every view model.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Slots;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

    /// <summary>
    /// Factory class for creating instances of PositionInterfaceViewModel.
    /// </summary>
    internal class PositionInterfaceFactory
    {
        private readonly FeedbackViewModel _feedbackViewModel;

        /// <summary>
        /// Initializes a new instance of the PositionInterfaceFactory class.
        /// </summary>
        /// <param name="feedbackViewModel">
        /// A FeedbackViewModel instance containing information about the current device and setup.
        /// </param>
        public PositionInterfaceFactory(FeedbackViewModel feedbackViewModel)
        {
            _feedbackViewModel = feedbackViewModel;
        }

        /// <summary>
        /// Creates an ObservableCollection of all PositionInterfaceViewModels
        /// associated with the current device and setup.
        /// </summary>
        /// <returns>
        /// An ObservableCollection of all PositionInterfaceViewModels
        /// associated with the current device and setup.
        /// </returns>
        internal ObservableCollection<PositionInterfaceViewModel> CreatePositionInterfaces()
        {
            // A new collection is made on every call, and entries appear in the order added: host
            // interfaces before slot interfaces, and P1 before P2 on each device.
            var positionInterfaces = new ObservableCollection<PositionInterfaceViewModel>();

            AddPositionInterfaces(positionInterfaces, _feedbackViewModel.ViewDevice);
            IEnumerable<ISlot> encoderSlots = from slot in _feedbackViewModel.ViewDevice.Slots
                                              where HasEncoderModule(slot)
                                              select slot;

            foreach (ISlot slot in encoderSlots)
            {
                AddPositionInterfaces(positionInterfaces, slot.Device);
            }

            return positionInterfaces;
        }

        /// <summary>
        /// A slot with no device is skipped; otherwise the device's classifier must match one of
        /// the same two product values that HasFirstInterface checks.
        /// </summary>
        private static bool HasEncoderModule(ISlot slot)
        {
            if (slot.Device == null)
            {
                return false;
            }

            return Products.IsOneOf(slot.Device.Classifier, 65642) ||
                   Products.IsOneOf(slot.Device.Classifier, 65641);
        }

        private void AddPositionInterfaces(ICollection<PositionInterfaceViewModel> positionInterfaces, IDevice hostDevice)
        {
            if (HasFirstInterface(hostDevice))
            {
                var locationP1 = new PositionInterfaceLocation(hostDevice.SlotNumber, 1);
                PositionInterfaceViewModel positionInterfaceViewModelP1 = CreatePositionInterface(locationP1, hostDevice);
                positionInterfaces.Add(positionInterfaceViewModelP1);
            }

            if (HasSecondInterface(hostDevice))
            {
                var locationP2 = new PositionInterfaceLocation(hostDevice.SlotNumber, 2);
                PositionInterfaceViewModel positionInterfaceViewModelP2 = CreatePositionInterface(locationP2, hostDevice);
                positionInterfaces.Add(positionInterfaceViewModelP2);
            }
        }

        /// <summary>
        /// A drive has interface 1 only if it exposes a visible P1DeviceType parameter; a missing
        /// or hidden parameter counts as no interface.
        /// </summary>
        private static bool HasFirstInterface(IDevice hostDevice)
        {
            if (hostDevice.Type == DeviceType.Drive)
            {
                IParameter p1DeviceType = hostDevice.Parameter("P1DeviceType");

                return p1DeviceType != null && p1DeviceType.Visible;
            }

            // Devices that are not drives pass on the same two classifiers as HasEncoderModule, so
            // a non-drive encoder slot device always gets interface 1.
            return Products.IsOneOf(hostDevice.Classifier, 65642) ||
                   Products.IsOneOf(hostDevice.Classifier, 65641);
        }

        private static bool HasSecondInterface(IDevice hostDevice)
        {
            if (hostDevice.Type == DeviceType.Drive)
            {
                IParameter p2DeviceType = hostDevice.Parameter("P2DeviceType");

                return p2DeviceType != null && p2DeviceType.Visible;
            }

            // Only the first of the two encoder-module classifiers offers interface 2, so a device
            // with the other classifier adds a single entry.
            return Products.IsOneOf(hostDevice.Classifier, 65642);
        }

        private PositionInterfaceViewModel CreatePositionInterface(PositionInterfaceLocation interfaceLocation, IDevice hostDevice)
        {
            string deviceName;
            string deviceDescription;

            // A drive interface is named with the drive feedback text followed by, for example,
            // "P2". A slot interface puts the slot and interface numbers into its name, and its
            // description also includes the slot number.
            if (interfaceLocation.IsDrive)
            {
                deviceName = string.Format("{0} P{1}", SR.DriveFeedbackDeviceText, interfaceLocation.InterfaceNumber);
                deviceDescription = string.Format(SR.DriveFeedbackDescriptionFormat, interfaceLocation.InterfaceNumber, hostDevice.Classifier.DeviceName);
            }
            else
            {
                deviceName = string.Format(SR.SlotFeedbackDeviceFormat, interfaceLocation.SlotNumber, interfaceLocation.InterfaceNumber);
                deviceDescription = string.Format(SR.SlotFeedbackDescriptionFormat, interfaceLocation.InterfaceNumber, hostDevice.Classifier.DeviceName, interfaceLocation.SlotNumber);
            }

            Uri image = null;

            if (!string.IsNullOrEmpty(hostDevice.Image))
            {
                image = new Uri(Path.Combine("file:///", hostDevice.Image));
            }

            return new PositionInterfaceViewModel(interfaceLocation, _feedbackViewModel, hostDevice.Classifier, deviceName, deviceDescription, image);
        }
    }
}
