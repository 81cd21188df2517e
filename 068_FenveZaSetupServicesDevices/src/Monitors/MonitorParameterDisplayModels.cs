/*
 * Display models that each wrap one parameter. The standard and boolean subclasses differ only by
 * type, which the Type property exposes.
 */
using System;
using FenveZa.Parameters;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    public abstract class MonitorParameterDisplayModel
    {
        #region Properties

        /// <summary>
        /// This returns the runtime subclass, for example BooleanMonitorParameterDisplayModel, not
        /// the abstract base.
        /// </summary>
        public Type Type => GetType();

        public IParameter Parameter { get; set; }

        #endregion
    }

    public class StandardMonitorParameterDisplayModel : MonitorParameterDisplayModel
    {
        public StandardMonitorParameterDisplayModel(IParameter parameter)
        {
            Parameter = parameter;
        }
    }

    public class BooleanMonitorParameterDisplayModel : MonitorParameterDisplayModel
    {
        public BooleanMonitorParameterDisplayModel(IParameter parameter)
        {
            Parameter = parameter;
        }
    }
}
