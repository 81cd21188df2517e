using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Slots;

namespace FenveZa.Connect.Extensions.Impl {
    /// <summary>
    /// Implementation of a slot within the device.
    /// </summary>
    internal class ConnectSlotImpl : IConnectDeviceSlot {
        public ConnectSlotImpl(IConnectDevice device, ISlot slot) {
            ParentDevice = device;
            _slot = slot;
            // Builds the initial wrapper for any device already in the slot.
            Requery();
        }

        private readonly ISlot _slot;

        /// <summary>
        /// Get the slot number.
        /// </summary>
        public int SlotNumber => _slot.Number;

        /// <summary>
        /// Get the slot name as displayed.
        /// </summary>
        public string Caption => _slot.Caption;

        /// <summary>
        /// Get a list of the available options for the slot.
        /// </summary>
        public IEnumerable<IClassifier> AvailableOptions => _slot.Available;

        /// <summary>
        /// Get a reference to the device within the slot. This will return null if there is nothing within the slot.
        /// </summary>
        public IConnectDevice Device { get; internal set; }

        /// <summary>
        ///  Get the slot type.
        /// </summary>
        public SlotType SlotType => _slot.SlotType;

        /// <summary>
        /// Get access to the device that contains this slot.
        /// </summary>
        public IConnectDevice ParentDevice { get; }

        /// <summary>
        /// Install the requested option into the device without first nagging the user. Will fail silently.
        /// </summary>
        /// <param name="optionId"></param>
        /// <returns>The newly installed module</returns>
        public IConnectDevice SetModule(int optionId) {
            // When the slot already holds this product the existing module is returned and no
            // reinstall is requested.
            if (ParentDevice.Option(_slot.Number)?.UnderlyingDevice?.Classifier.Product.Value ==
                optionId) {
                return ParentDevice.Option(_slot.Number);
            }
            
            return ParentDevice.SetOption(_slot.Number, optionId);
        }

        /// <summary>
        /// Install the requested option into the device without first nagging the user. Will fail silently.
        /// </summary>
        /// <param name="optionClassifier"></param>
        /// <returns>The newly installed module</returns>
        public IConnectDevice SetModule(IClassifier optionClassifier)
        {
           return ParentDevice.SetOption(_slot.Number, optionClassifier);
        }

        /// <summary>
        /// Refresh the slot contents
        /// </summary>
        public void Requery(bool disposeOld = true) {
            //We unplugged an option so teardown the device
            if (_slot.Device == null) {
                // Only wrappers created as ConnectDeviceImpl are disposed; disposeOld false leaves
                // the old one alive for its holder.
                if (disposeOld && Device is ConnectDeviceImpl) {
                    ((ConnectDeviceImpl)Device).Dispose();
                }
                Device = null;
            }
            else if (Device == null) {
                // The new wrapper is parented to this slot's device.
                Device = new ConnectDeviceImpl(_slot.Device, ParentDevice);
            }
            else if (!_slot.Device.Classifier.Equals(Device.Classifier)) {
                // The device we have using is a different type we should recreate the device
                if (disposeOld && Device is ConnectDeviceImpl) {
                    ((ConnectDeviceImpl)Device).Dispose();
                }
                Device = new ConnectDeviceImpl(_slot.Device, ParentDevice);
            }
        }
    }
}
