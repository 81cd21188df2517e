/*
 * Builds the language list on first use and keeps it until Initialise runs again. CurrentLanguage
 * is created from the thread's UI culture on first read. Setting CurrentLanguage stores the new
 * culture's name as "SelectedCulture" through the shared "UserSettings" import, so that import
 * must already be composed. Each entry wraps a CultureInfo in the nested LanguageCultureData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FenveZa.ActivityShell.Application.Settings;

namespace FenveZa.ActivityShell.Application.Languages
{
  /// <summary>
  /// The program's languages: English, which the program is written in, and each culture with a
  /// satellite resource folder beside the program. The current language is the UI culture the
  /// application set at start from the "SelectedCulture" setting; choosing another stores that
  /// setting, read at the next start.
  /// </summary>
  [Export(typeof(ILanguageManager))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class LanguageManager : ILanguageManager
  {
    [Import("UserSettings", typeof(ISettings))]
    private ISettings _settings;

    private List<ILanguageCultureData> _languages;
    private ILanguageCultureData _current;

    public ILanguageCultureData CurrentLanguage
    {
      get
      {
        // Built once from the UI culture of the first thread that reads it; later culture changes
        // on that thread are not picked up.
        return _current ?? (_current = new LanguageCultureData(Thread.CurrentThread.CurrentUICulture));
      }
      set
      {
        _current = value;
        // Stores the culture name (for example "de-DE"); a null value throws here, after _current
        // has already been replaced.
        _settings.Write("SelectedCulture", value.LanguageCode);
      }
    }

    public bool HasMultipleAvailableLanguages
    {
      get
      {
        if (_languages == null)
        {
          // The list is built on first use, so reading this property scans the program folder.
          Initialise();
        }
        return _languages.Count > 1;
      }
    }

    public void Initialise()
    {
      _languages = new List<ILanguageCultureData> { new LanguageCultureData(CultureInfo.GetCultureInfo("en")) };
      // Excludes the invariant culture, whose name is empty, so the empty-named folder check below
      // can never match it.
      var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => c.Name.Length > 0).ToList();
      foreach (var folder in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
      {
        // Folder names are matched to culture names ignoring case, so a "DE" folder gives the "de"
        // culture.
        var culture = cultures.FirstOrDefault(c => string.Equals(c.Name, Path.GetFileName(folder), StringComparison.OrdinalIgnoreCase));
        if (culture != null && Directory.GetFiles(folder, "*.resources.dll").Length > 0)
        {
          _languages.Add(new LanguageCultureData(culture));
        }
      }
    }

    private class LanguageCultureData : ILanguageCultureData
    {
      public LanguageCultureData(CultureInfo culture)
      {
        Culture = culture;
      }

      public string Language => Culture.NativeName;

      public string LanguageCode => Culture.Name;

      public string NeutralLanguageCode => Culture.IsNeutralCulture ? Culture.Name : Culture.Parent.Name;

      public int Lcid => Culture.LCID;

      /// <summary>
      /// For "de-DE" this uses the parent "de", so every specific culture shares its neutral
      /// culture's LCID.
      /// </summary>
      public int DatabaseLcid => CultureInfo.GetCultureInfo(NeutralLanguageCode).LCID;

      public CultureInfo Culture { get; }

      /// <summary>
      /// True for "en" and every "en-*" culture, since both reduce to the neutral "en".
      /// </summary>
      public bool IsDefault => NeutralLanguageCode == "en";
    }
  }
}
