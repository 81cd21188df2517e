/*
 * Looks up parameters in the view's monitored list by menu and number, by name, or by enum member
 * name. When the view has no monitored list, every lookup returns null instead of throwing.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Helpers;
    using Parameters;

    /// <summary>
    /// The view's monitored (live) parameters. A field enum member names its parameter.
    /// </summary>
    public class MonitoredParameterRepository : IMonitoredParameterRepository
    {
        private readonly IConnectViewParameters _connectViewParameters;

        public MonitoredParameterRepository(IConnectViewParameters connectViewParameters)
        {
            _connectViewParameters = connectViewParameters;
        }

        public IParameter Parameter(int menuNumber, int parameterNumber) => _connectViewParameters.MonitoredParameters?.Parameter(menuNumber, parameterNumber);

        public IParameter Parameter(string parameterName) => _connectViewParameters.MonitoredParameters?.Parameter(parameterName);

        /// <summary>
        /// Uses the member's ToString, so the lookup key is the member's name.
        /// </summary>
        public IParameter Parameter(Enum parameterEnum) => Parameter(parameterEnum.ToString());

        /// <summary>
        /// Lazy: lookups run when the result is enumerated, so they see the monitored list as it is
        /// at that moment.
        /// </summary>
        public IEnumerable<IParameter> Parameters<T>() where T : Enum => EnumHelper.GetEnumReferences<T>().Select(x => Parameter(x));
    }
}
