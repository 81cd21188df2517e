using System.Globalization;

namespace FenveZa.ActivityShell.Application.Languages
{
  /// <summary>
  /// Describes one language; ILanguageManager.CurrentLanguage holds an instance of this type.
  /// </summary>
  public interface ILanguageCultureData
  {
    /// <summary>
    /// The original source language string.
    /// </summary>
    string Language { get; }

    /// <summary>
    /// The language culture of the underlying implementation.
    /// </summary>
    string LanguageCode { get; }

    /// <summary>
    /// Gets the neutral language culture of the underlying implementation.
    /// </summary>
    string NeutralLanguageCode { get; }

    /// <summary>
    /// The lcid of the underlying implementation.
    /// </summary>
    int Lcid { get; }

    int DatabaseLcid { get; }

    CultureInfo Culture { get; }

    bool IsDefault { get; }
  }
}
