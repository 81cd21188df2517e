namespace FenveZa.Core.UI
{
    /// <summary>
    /// Metadata of a theme ResourceDictionary exported under the "Theme" contract.
    /// </summary>
    public interface IExportThemeAttributeView
    {
        string ThemeName { get; }

        /// <summary>
        /// Whether this is the theme used when none is named.
        /// </summary>
        bool Default { get; }
    }
}
