/*
 * Turns field enums into lists of parameter models. Every overload ends in the private Build,
 * which looks up each name through a lookup function, drops names that yield no parameter, and
 * wraps the rest. It then copies the result to a list, so the returned sequence is fixed and is
 * empty when no parameter exists. Names come from EnumHelper.GetEnumReferences or from the caller.
 * The lookup defaults to the cached repository, or to a slot repository for module parameters.
 */
namespace RENLEZA.Aoi.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Connect.Extensions;
    using FenveZa.Parameters;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Repositories.SlotParameterRepository;

    /// <summary>
    /// Wraps cached parameters (edited, then committed) in parameter models. A field enum member names
    /// its parameter; parameters the device lacks are left out.
    /// </summary>
    public class ParameterModelFactory : IParameterModelFactory
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public ParameterModelFactory(ICachedParameterRepository cachedParameterRepository)
        {
            _cachedParameterRepository = cachedParameterRepository;
        }

        public IEnumerable<IParameterModel> Build<T>() where T : Enum => Build(EnumHelper.GetEnumReferences<T>());
        /// <summary>
        /// Lists are joined in type order, so Build&lt;A, B&gt;() gives A's models followed by B's.
        /// </summary>
        public IEnumerable<IParameterModel> Build<T1, T2>() where T1 : Enum where T2 : Enum => Build<T1>().Concat(Build<T2>()).ToList();
        public IEnumerable<IParameterModel> Build<T1, T2, T3>() where T1 : Enum where T2 : Enum where T3 : Enum => Build<T1, T2>().Concat(Build<T3>()).ToList();
        public IEnumerable<IParameterModel> Build<T1, T2, T3, T4>() where T1 : Enum where T2 : Enum where T3 : Enum where T4 : Enum => Build<T1, T2, T3>().Concat(Build<T4>()).ToList();

        public IEnumerable<IParameterModel> Build<T>(T parameterName) where T : Enum => Build(new[] { parameterName });

        public IEnumerable<IParameterModel> Build<T>(IEnumerable<T> parameterNames) where T : Enum => Build(parameterNames, x => _cachedParameterRepository.Parameter(x));

        public IEnumerable<IParameterModel> Build<T>(Func<T, IParameter> parameterFunc) where T : Enum => Build(EnumHelper.GetEnumReferences<T>(), parameterFunc);

        public IEnumerable<IParameterModel> Build<T>(IConnectDeviceSlot slot) where T : Enum
        {
            // A new slot repository on each call reads the parameters from the given module slot
            // instead of the drive cache.
            var repository = new SlotDeviceParameterRepository(slot);
            return Build<T>(x => repository.Parameter(x));
        }

        /// <summary>
        /// String names go straight to the supplied lookup, for parameters that no enum names.
        /// </summary>
        public IEnumerable<IParameterModel> Build(IEnumerable<string> parameterNames, Func<string, IParameter> parameterFunc) => Build<string>(parameterNames, parameterFunc);

        private static IEnumerable<IParameterModel> Build<TName>(IEnumerable<TName> names, Func<TName, IParameter> parameterFunc) =>
            names.Select(parameterFunc).Where(p => p != null).Select(p => (IParameterModel)new ParameterModel(p)).ToList();
    }
}
