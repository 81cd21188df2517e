/*
 * Turns enum members, strings or a slot's parameters into parameter models, choosing the lookup by
 * overload. The plain overloads use the cached repository, BuildMonitored uses the monitored one,
 * and the others take a caller function or a new slot repository. Every path ends in the private
 * Build, which looks up each name, drops nulls, wraps the rest in ParameterModel and materialises
 * the list at once. The multi-type overloads chain in type order, so results come from T1, then
 * T2, and so on.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Connect.Extensions;
    using Helpers;
    using Models;
    using Parameters;
    using GuidedSetup.Repositories;
    using GuidedSetup.Repositories.SlotParameterRepository;

    /// <summary>
    /// Wraps parameters in parameter models: cached parameters (edited, then committed) or monitored
    /// ones (live). A field enum member names its parameter; parameters the device lacks are left out.
    /// </summary>
    public class ParameterModelFactory2 : IParameterModelFactory2
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IMonitoredParameterRepository _monitoredParameterRepository;

        public ParameterModelFactory2(ICachedParameterRepository cachedParameterRepository, IMonitoredParameterRepository monitoredParameterRepository)
        {
            _cachedParameterRepository = cachedParameterRepository;
            _monitoredParameterRepository = monitoredParameterRepository;
        }

        /// <summary>
        /// Takes every member of T from EnumHelper in the order it returns them, and looks each one
        /// up in the cached repository.
        /// </summary>
        public IEnumerable<IParameterModel> Build<T>() where T : Enum => Build(EnumHelper.GetEnumReferences<T>());
        /// <summary>
        /// Each arity appends the next type to the previous arity's result, so a name present in
        /// two enums gives two models.
        /// </summary>
        public IEnumerable<IParameterModel> Build<T1, T2>() where T1 : Enum where T2 : Enum => Build<T1>().Concat(Build<T2>()).ToList();
        public IEnumerable<IParameterModel> Build<T1, T2, T3>() where T1 : Enum where T2 : Enum where T3 : Enum => Build<T1, T2>().Concat(Build<T3>()).ToList();
        public IEnumerable<IParameterModel> Build<T1, T2, T3, T4>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum => Build<T1, T2, T3>().Concat(Build<T4>()).ToList();
        public IEnumerable<IParameterModel> Build<T1, T2, T3, T4, T5>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum where T5 : Enum => Build<T1, T2, T3, T4>().Concat(Build<T5>()).ToList();

        /// <summary>
        /// A single name still yields a sequence, empty when the parameter is absent.
        /// </summary>
        public IEnumerable<IParameterModel> Build<T>(T parameterName) where T : Enum => Build(new[] { parameterName });

        public IEnumerable<IParameterModel> Build<T>(IEnumerable<T> parameterNames) where T : Enum => Build(parameterNames, x => _cachedParameterRepository.Parameter(x));

        public IEnumerable<IParameterModel> Build<T>(Func<T, IParameter> parameterFunc) where T : Enum => Build(EnumHelper.GetEnumReferences<T>(), parameterFunc);

        public IEnumerable<IParameterModel> Build<T>(IConnectDeviceSlot slot) where T : Enum
        {
            // A new slot repository is made on every call and captured by the lookup; that lookup
            // runs before Build returns, because the list is materialised.
            var repository = new SlotDeviceParameterRepository(slot);
            return Build<T>(x => repository.Parameter(x));
        }

        /// <summary>
        /// Names resolve through the caller's function, via the private generic Build with TName
        /// set to string.
        /// </summary>
        public IEnumerable<IParameterModel> Build(IEnumerable<string> parameterNames, Func<string, IParameter> parameterFunc) => Build<string>(parameterNames, parameterFunc);

        public IEnumerable<IParameterModel> BuildMonitored<T>() where T : Enum => BuildMonitored(EnumHelper.GetEnumReferences<T>());
        public IEnumerable<IParameterModel> BuildMonitored<T1, T2>() where T1 : Enum where T2 : Enum => BuildMonitored<T1>().Concat(BuildMonitored<T2>()).ToList();
        public IEnumerable<IParameterModel> BuildMonitored<T1, T2, T3>() where T1 : Enum where T2 : Enum where T3 : Enum => BuildMonitored<T1, T2>().Concat(BuildMonitored<T3>()).ToList();
        public IEnumerable<IParameterModel> BuildMonitored<T1, T2, T3, T4>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum => BuildMonitored<T1, T2, T3>().Concat(BuildMonitored<T4>()).ToList();

        public IEnumerable<IParameterModel> BuildMonitored<T>(T parameterName) where T : Enum => BuildMonitored(new[] { parameterName });

        /// <summary>
        /// When the view has no monitored list, the repository returns null for every name, so the
        /// result is empty.
        /// </summary>
        public IEnumerable<IParameterModel> BuildMonitored<T>(IEnumerable<T> parameterNames) where T : Enum => Build(parameterNames, x => _monitoredParameterRepository.Parameter(x));

        /// <summary>
        /// A null lookup result is filtered out before wrapping, so ParameterModel is never given
        /// null.
        /// </summary>
        private static IEnumerable<IParameterModel> Build<TName>(IEnumerable<TName> names, Func<TName, IParameter> parameterFunc) =>
            names.Select(parameterFunc).Where(p => p != null).Select(p => (IParameterModel)new ParameterModel(p)).ToList();
    }
}
