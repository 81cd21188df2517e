/*
 * Cached parameter store with lookup by menu and parameter number, by name or by enum value, typed
 * enumeration per enum type, and a commit returning ValueStatus results.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories
{
    using System;
    using System.Collections.Generic;
    using Parameters;
    using Parameters.Values;
    using Enum = System.Enum;

    public interface ICachedParameterRepository
    {
        ParameterList ViewParameters { get; }
        IParameter Parameter(int menuNumber, int parameterNumber);
        IParameter Parameter(string parameterName);
        IParameter Parameter(Enum parameterEnum);

        IEnumerable<IParameter> Parameters<T>() where T : Enum;
        IEnumerable<ValueStatus> CommitAllParameters();
    }
}
