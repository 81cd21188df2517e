/*
 * Factory of parameter models with overloads that take one to five enum type arguments, a single
 * enum value, a list of enum values, a function from enum value to parameter, or a device slot.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories
{
    using System;
    using System.Collections.Generic;
    using Connect.Extensions;
    using Models;
    using Parameters;

    public interface IParameterModelFactory
    {
        IEnumerable<IParameterModel> Build<T>() where T : Enum;
        IEnumerable<IParameterModel> Build<T1, T2>() where T1 : Enum where T2 : Enum;
        IEnumerable<IParameterModel> Build<T1, T2, T3>() where T1 : Enum where T2 : Enum where T3 : Enum;
        IEnumerable<IParameterModel> Build<T1, T2, T3, T4>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum;
        IEnumerable<IParameterModel> Build<T1, T2, T3, T4, T5>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum where T5 : Enum;

        /// <summary>
        /// Builds from one named value rather than from a whole type argument.
        /// </summary>
        IEnumerable<IParameterModel> Build<T>(T parameterName) where T : Enum;

        IEnumerable<IParameterModel> Build<T>(IEnumerable<T> parameterNames) where T : Enum;

        /// <summary>
        /// parameterFunc turns each enum value of T into the IParameter to wrap.
        /// </summary>
        IEnumerable<IParameterModel> Build<T>(Func<T, IParameter> parameterFunc) where T : Enum;

        IEnumerable<IParameterModel> Build<T>(IConnectDeviceSlot slot) where T : Enum;

        /// <summary>
        /// The only non-generic overload: names are plain strings, and parameterFunc turns each one
        /// into an IParameter.
        /// </summary>
        IEnumerable<IParameterModel> Build(IEnumerable<string> parameterNames, Func<string, IParameter> parameterFunc);
    }
}
