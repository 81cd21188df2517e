using System;

namespace FenveZa.Core.UI
{
    /// <summary>
    /// Thrown when a theme is selected that no theme export provides.
    /// </summary>
    public class ThemeNotFoundException : Exception
    {
        public ThemeNotFoundException()
            : base("Theme not found.")
        {
        }
    }
}
