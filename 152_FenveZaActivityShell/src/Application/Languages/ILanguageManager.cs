namespace FenveZa.ActivityShell.Application.Languages
{
  /// <summary>
  /// An interface with a singular goal: to provide language switch functionality to 
  /// the host.
  /// </summary>
  public interface ILanguageManager
  {
    /// <summary>
    /// Provides ILanguageItem info of the current language.
    /// </summary>
    ILanguageCultureData CurrentLanguage { get; set; }

    /// <summary>
    /// Provides whether there are multiple languages availble.
    /// </summary>
    bool HasMultipleAvailableLanguages { get; }

    /// <summary>
    /// Sets up the language manager ready for use.
    /// </summary>
    void Initialise();
  }
}
