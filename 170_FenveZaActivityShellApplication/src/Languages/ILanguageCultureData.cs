using System.Globalization;

namespace FenveZa.ActivityShell.Application.Languages
{
    /// <summary>
    /// Defines properties that provide culture information about language
    /// supported within an application.
    /// </summary>
    public interface ILanguageCultureData
    {
        /// <summary>
        /// Gets the english display name of the language for the culture this language represents.
        /// </summary>
        string Language { get; }

        /// <summary>
        /// Gets the ISO string code to e.g. "en-GB".
        /// </summary>
        string LanguageCode { get; }

        /// <summary>
        /// Gets the ISO string code to the language only, e.g. "en".
        /// </summary>
        string NeutralLanguageCode { get; }

        /// <summary>
        /// Gets the LCID associated with this language, e.g. 2057 for "en-GB".
        /// </summary>
        int Lcid { get; }

        /// <summary>
        /// Gets the LCID of the database, e.g. 1033 for "en-US".
        /// </summary>
        int DatabaseLcid { get; }

        /// <summary>
        /// Gets the <see cref="CultureInfo"/> associated with the language.
        /// </summary>
        CultureInfo Culture { get; }

        /// <summary>
        /// Gets whether the language is the default language for the application.
        /// </summary>
        bool IsDefault { get; }
    } 
}
