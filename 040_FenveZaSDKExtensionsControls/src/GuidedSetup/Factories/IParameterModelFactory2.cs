/*
 * Extends the parameter model factory with BuildMonitored overloads that take enum type arguments,
 * a single enum value or a list of values.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories
{
    using System;
    using System.Collections.Generic;
    using Models;

    public interface IParameterModelFactory2 : IParameterModelFactory
    {
        /// <summary>
        /// These mirror the enum-based Build overloads but stop at four type arguments instead of
        /// five, and have no function or slot forms.
        /// </summary>
        IEnumerable<IParameterModel> BuildMonitored<T>() where T : Enum;
        IEnumerable<IParameterModel> BuildMonitored<T1, T2>() where T1 : Enum where T2 : Enum;
        IEnumerable<IParameterModel> BuildMonitored<T1, T2, T3>() where T1 : Enum where T2 : Enum where T3 : Enum;
        IEnumerable<IParameterModel> BuildMonitored<T1, T2, T3, T4>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum;

        IEnumerable<IParameterModel> BuildMonitored<T>(T parameterName) where T : Enum;

        IEnumerable<IParameterModel> BuildMonitored<T>(IEnumerable<T> parameterNames) where T : Enum;
    }
}
