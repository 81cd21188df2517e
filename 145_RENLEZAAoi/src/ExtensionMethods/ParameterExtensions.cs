/*
 * Resets a parameter to its default value, writing zero when it has no default; a null parameter
 * is ignored.
 */
namespace RENLEZA.Aoi.ExtensionMethods
{
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    /// <summary>
    /// Extension methods for <see cref="IParameter"/>.
    /// </summary>
    public static class ParameterExtensions
    {
        public static void ToDefault(this IParameter parameter)
        {
            if (parameter != null)
            {
                parameter.SetValue(parameter.NoDefault ? ((PValue)decimal.Zero) : parameter.Default);
            }
        }
    }
}
