using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.Models.Io;
using FenveZa.Parameters;

namespace RENLEZA.Aoi.ExtensionMethods
{
    /// <summary>
    /// Extension methods for <see cref="IEnumerable{parameterModel}"/>.
    /// </summary>
    public static class IoParameterModelEnumerableExtensions
    {
        /// <summary>
        /// Extension method to retrieve the parameterModel which has a the target parameter with the
        /// same name as the given name. Returns null if not found.
        /// </summary>
        /// <param name="parameters">The object whose set of parameters will be searched.</param>
        /// <param name="name">The name of the parameterModel to find.</param>
        /// <typeparam name="T">Any type, which will be converted to string and searched.</typeparam>
        /// <returns>The <see cref="IIoParameterModel"/> whose target parameter name matches the given name.</returns>
        internal static IIoParameterModel GetParameter<T>(this IEnumerable<IIoParameterModel> parameters, T name)
            where T : Enum
        {
            // Matches on the target parameter's name, not the model's own name, ignoring case. A
            // null sequence or no match gives null. Two matches throw InvalidOperationException
            // from SingleOrDefault.
            return parameters?.SingleOrDefault(x => string.Equals(x.TargetParameter.Name, name.ToString(), StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
