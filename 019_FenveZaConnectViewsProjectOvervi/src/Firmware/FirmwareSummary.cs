namespace FenveZa.Connect.Views.ProjectOverview.Firmware
{
    /// <summary>
    /// Data object to be passed to the firmware summary control.
    /// </summary>
    public class FirmwareSummary
    {
        /// <summary>
        /// Instances are built only by ProductSummary, one per distinct firmware. DeviceCount is
        /// the number of segments with active comms on that firmware. Caption is the converted
        /// firmware text, empty for zero.
        /// </summary>
        internal FirmwareSummary(int firmware, string caption, int deviceCount)
        {
            this.Firmware = firmware;
            this.Caption = caption;
            this.DeviceCount = deviceCount;
        }

        /// <summary>
        /// Gets the firmware number.
        /// </summary>
        public int Firmware { get; }

        /// <summary>
        /// Gets the utility-specific caption.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Get the number of devices with this firmware in the connected drive.
        /// </summary>
        public int DeviceCount { get; }
    }
}
