/*
 * Same pattern as MonitoredOptionProgram, but exposed through IMonitoredOptionStatus. The
 * monitored parameter number comes from the setup menu plus the parameter's number. OptionStatus
 * is rebuilt by CreateOptionStatus after each base update, and only this class can set it.
 */
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    internal abstract class MonitoredOptionStatusBase : SimpleMonitoredProperty, IMonitoredOptionStatus
    {
        protected MonitoredOptionStatusBase(int setupMenuNumber, IParameter monitoredParameter)
        {
            MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, monitoredParameter.Number);
        }

        internal abstract DeviceStatus CreateOptionStatus();

        public DeviceStatus OptionStatus { get; private set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);
            OptionStatus = CreateOptionStatus();
        }
    }
}
