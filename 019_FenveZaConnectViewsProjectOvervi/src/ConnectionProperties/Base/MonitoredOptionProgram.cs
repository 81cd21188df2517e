/*
 * Base for option-slot properties that turn one monitored parameter into a DeviceStatus. The
 * parameter number is built from the given setup menu and the parameter's own number. Each Update
 * calls the base first and then rebuilds ProgramStatus through the subclass's CreateProgramStatus.
 */
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base
{
    internal abstract class MonitoredOptionProgram : SimpleMonitoredProperty
    {
        protected MonitoredOptionProgram(int setupMenuNumber, IParameter monitoredParameter)
        {
            MonitoredParameterNumber = new ParameterNumber(setupMenuNumber, monitoredParameter.Number);
        }

        internal abstract DeviceStatus CreateProgramStatus();

        public DeviceStatus ProgramStatus { get; protected set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);
            ProgramStatus = CreateProgramStatus();
        }
    }
}
