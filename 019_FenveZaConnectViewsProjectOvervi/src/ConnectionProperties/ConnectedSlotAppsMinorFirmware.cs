/*
 * Watches parameter 51 of the given setup menu. It is the minor part that
 * ConnectedSlotAppsFirmware combines with the major part.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Parameters;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    internal class ConnectedSlotAppsMinorFirmware : SimpleMonitoredProperty
    {
        public ConnectedSlotAppsMinorFirmware(int setupMenuNumber)
        {
            MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, 51);
        }
    }
}
