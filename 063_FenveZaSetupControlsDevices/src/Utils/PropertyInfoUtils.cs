using System;
using System.Linq.Expressions;

namespace FenveZa.Common.Utils.PropertyInfo
{
    public static class PropertyInfoUtils
    {
        /// <summary>
        /// The name of the member an expression such as <c>(IDevice p) =&gt; p.Mode</c> reads.
        /// </summary>
        public static string GetMemberName<T, TValue>(Expression<Func<T, TValue>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
