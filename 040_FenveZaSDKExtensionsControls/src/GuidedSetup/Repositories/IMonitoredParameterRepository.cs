/*
 * Looks up monitored parameters by menu and parameter number, by name or by enum value, and
 * enumerates them per enum type argument.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories
{
    using System;
    using System.Collections.Generic;
    using Parameters;

    public interface IMonitoredParameterRepository
    {
        IParameter Parameter(int menuNumber, int parameterNumber);
        IParameter Parameter(string parameterName);
        IParameter Parameter(Enum parameterEnum);
        IEnumerable<IParameter> Parameters<T>() where T : Enum;
    }
}
