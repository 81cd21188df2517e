using System;
using System.Linq.Expressions;

namespace FenveZa.Common.Utils
{
    /// <summary>
    /// Names taken from expressions, so property change notifications name their property without a
    /// string (used by the AOI guided setup, 145).
    /// </summary>
    public static class StaticHelper
    {
        /// <summary>
        /// The name of the member the expression reads, e.g. "Value" for () => parameter.Value.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }
    }
}
