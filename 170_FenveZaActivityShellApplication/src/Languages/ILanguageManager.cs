namespace FenveZa.ActivityShell.Application.Languages
{
    /// <summary>
    /// Provides definition of an interface for an application language system manager.
    /// </summary>
    public interface ILanguageManager
    {
        /// <summary>
        /// Gets or sets the current language/culture across the application.
        /// </summary>
        ILanguageCultureData CurrentLanguage { get; set; }

        /// <summary>
        /// Gets whether the language system implements
        /// more than two potential language options.
        /// </summary>
        bool HasMultipleAvailableLanguages { get; }

        /// <summary>
        /// Initialize the language system with defaults.
        /// </summary>
        void Initialise();
    }
}
