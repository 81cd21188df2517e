using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using Enum = System.Enum;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods
{
    /// <summary>
    /// Finding a field's model among built parameter models, and setting a parameter back to its
    /// default.
    /// </summary>
    public static class ParameterModelExtensions
    {
        /// <summary>
        /// The model whose name matches the field name, ignoring case; null for a null sequence or
        /// no match.
        /// </summary>
        public static IParameterModel GetParameter<T>(this IEnumerable<IParameterModel> parameters, T name) where T : Enum
            => parameters?.SingleOrDefault(x => string.Equals(x.Name, name.ToString(), StringComparison.InvariantCultureIgnoreCase));

        /// <summary>
        /// Null does nothing. A parameter flagged NoDefault is set to zero instead of its Default.
        /// </summary>
        public static void ToDefault(this IParameter parameter)
        {
            if (parameter != null)
            {
                parameter.SetValue(parameter.NoDefault ? (PValue)decimal.Zero : parameter.Default);
            }
        }
    }
}
