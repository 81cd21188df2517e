/*
 * Declares a factory that turns parameter names, given as enum types, enum members, strings or a
 * device slot, into parameter models.
 */
using System;
using System.Collections.Generic;

using FenveZa.Connect.Extensions;
using FenveZa.Parameters;

using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Factories
{
    public interface IParameterModelFactory {
        /// <summary>
        /// Takes the parameter names from the enum type T.
        /// </summary>
        IEnumerable<IParameterModel> Build<T>() where T : Enum;

        /// <summary>
        /// These overloads combine the names of two, three or four enum types in one call.
        /// </summary>
        IEnumerable<IParameterModel> Build<T1, T2>() where T1 : Enum where T2 : Enum;

        IEnumerable<IParameterModel> Build<T1, T2, T3>() where T1 : Enum where T2 : Enum where T3 : Enum;

        IEnumerable<IParameterModel> Build<T1, T2, T3, T4>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum;

        IEnumerable<IParameterModel> Build<T>(T parameterName) where T : Enum;

        IEnumerable<IParameterModel> Build<T>(IEnumerable<T> parameterNames) where T : Enum;
		
        /// <summary>
        /// Uses the given function to resolve each name of T to a parameter.
        /// </summary>
        IEnumerable<IParameterModel> Build<T>(Func<T, IParameter> parameterFunc) where T : Enum;

        IEnumerable<IParameterModel> Build<T>(IConnectDeviceSlot slot) where T : Enum;

        /// <summary>
        /// String form of the lookup: each name in the list is resolved to a parameter with the
        /// given function.
        /// </summary>
        IEnumerable<IParameterModel> Build(IEnumerable<string> parameterNames, Func<string, IParameter> parameterFunc);
    }
}
