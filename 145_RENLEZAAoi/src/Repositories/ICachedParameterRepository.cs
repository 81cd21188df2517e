/*
 * Looks up drive parameters by menu and parameter number, by mmppp, by name or by enum value,
 * lists the parameters of an enum type, and commits all parameters, returning ValueStatus results.
 */
using System;
using System.Collections.Generic;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Enum = System.Enum;

namespace RENLEZA.Aoi.Repositories
{
    public interface ICachedParameterRepository
    {
        ParameterList ViewParameters { get; }

        IParameter Parameter(int menuNumber, int parameterNumber);
        IParameter Parameter(int mmppp);
        IParameter Parameter(string parameterName);
        /// <summary>
        /// Takes any enum value boxed as System.Enum, through the alias above.
        /// </summary>
        IParameter Parameter(Enum parameterEnum);
        IEnumerable<IParameter> Parameters<T>() where T : Enum;

        IEnumerable<ValueStatus> CommitAllParameters();
    }
}
