/*
 * Turns the current integer value of a monitored Interbus option-status parameter into a
 * DeviceStatus with a localized caption, a tooltip and an image file name. The constructor passes
 * the setup menu number and the parameter to the base class. CreateOptionStatus then reads
 * MonitoredValue from the base and picks one of five states.
 */
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Parameters.Values;
using SR = FenveZa.Connect.Views.ProjectOverview.Strings.SR;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    /// <summary>
    /// Monitoring option status for Interbus.
    /// </summary>
    internal class MonitoredOptionStatusInterbus : Base.MonitoredOptionStatusBase
    {
        #region public

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setupMenuNumber">
        /// The setup menu number.
        /// </param>
        /// <param name="monitoredParameter">
        /// The monitored option status parameter.
        /// </param>
        public MonitoredOptionStatusInterbus(
            int setupMenuNumber,
            Parameters.IParameter monitoredParameter)
            : base(setupMenuNumber, monitoredParameter)
        {
        }

        #endregion

        #region internal

        /// <summary>
        /// Gets the device status.
        /// </summary>
        /// <returns>
        /// The new device status device.
        /// </returns>
        internal override DeviceStatus CreateOptionStatus()
        {
            // The value is read once into a local, so the switch below works on a single reading.
            PValue value = MonitoredValue;

            string text, tooltip, imageFilename;
            // The three outputs are always set together in each branch, so all of them are
            // assigned before they are used.
            switch (value.AsInt)
            {
                // Each of the codes -3, -2, -1 and 0 has its own state, with matching
                // string-resource entries and a matching image.
                case -3:
                    text = SR.InterbusStateConfigError;
                    tooltip = SR.InterbusStateConfigError_ToolTip;
                    imageFilename = "InterbusStateConfigError.png";
                    break;
                case -2:
                    text = SR.InterbusStateHardwareFailure;
                    tooltip = SR.InterbusStateHardwareFailure_ToolTip;
                    imageFilename = "InterbusStateHardwareFailure.png";
                    break;
                case -1:
                    text = SR.InterbusStateInitialised;
                    tooltip = SR.InterbusStateInitialised_ToolTip;
                    imageFilename = "InterbusStateInitialised.png";
                    break;
                case 0:
                    text = SR.InterbusStateNoData;
                    tooltip = SR.InterbusStateNoData_ToolTip;
                    imageFilename = "InterbusStateNoData.png";
                    break;
                // Every other value falls through to the OK state. That includes positive values
                // and values below -3. For example, 5 or -7 both give InterbusStateOk.png.
                default:
                    text = SR.InterbusStateOk;
                    tooltip = SR.InterbusStateOk_ToolTip;
                    imageFilename = "InterbusStateOk.png";
                    break;
            }

            // Each call returns a new DeviceStatus holding the caption, tooltip and image chosen
            // above.
            return new DeviceStatus
            {
                Caption = text,
                ToolTip = tooltip,
                ImageFilename = imageFilename,
            };
        }

        #endregion
    }
}
