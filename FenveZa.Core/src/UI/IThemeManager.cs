namespace FenveZa.Core.UI
{
    /// <summary>
    /// Loads the themes found in a folder and merges the chosen one into the application
    /// resources.
    /// </summary>
    public interface IThemeManager
    {
        /// <summary>
        /// An empty <paramref name="initialTheme"/> selects the default theme, null selects none.
        /// </summary>
        void Initialise(string themeDirectory, string initialTheme);
    }
}
