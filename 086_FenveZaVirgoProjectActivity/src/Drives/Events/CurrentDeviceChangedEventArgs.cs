using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Carries both the previous and the new current device; either may be null when there was
    /// none.
    /// </summary>
    public sealed class CurrentDeviceChangedEventArgs : EventArgs
    {
        #region properties

        /// <summary>
        /// Gets the old current device.
        /// </summary>
        /// <value>The old current device.</value>
        public IDevice OldDevice { get; private set; }

        /// <summary>
        /// Gets the new <see cref="IDevice"/> object.
        /// </summary>
        /// <value>The drive.</value>
        public IDevice Device { get; private set; }

        #endregion

        /// <summary>
        /// Parameter order is old then new.
        /// </summary>
        public CurrentDeviceChangedEventArgs(IDevice oldDevice, IDevice newDevice)
        {
            OldDevice = oldDevice;
            Device = newDevice;
        }
    }
}
