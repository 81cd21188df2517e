/*
 * Watches parameter 2 of the given setup menu for a standard option slot. After each base update
 * it copies MonitoredValue as an integer into FirmwareVersion, which is exposed through
 * IMonitoredSlotFirmware.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    internal class ConnectedSlotStandardFirmware : SimpleMonitoredProperty, IMonitoredSlotFirmware
    {
        public ConnectedSlotStandardFirmware(int setupMenuNumber)
        {
            MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, 2);
        }

        public int FirmwareVersion { get; private set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);
            FirmwareVersion = MonitoredValue.AsInt;
        }
    }
}
