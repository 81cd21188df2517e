using System.Globalization;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods
{
    /// <summary>
    /// Numbers kept as settings are written in the invariant culture.
    /// </summary>
    public static class NumericExtensions
    {
        public static string ToStringInvariant(this decimal value) => value.ToString(CultureInfo.InvariantCulture);

        public static string ToStringInvariant(this double value) => value.ToString(CultureInfo.InvariantCulture);
    }
}
