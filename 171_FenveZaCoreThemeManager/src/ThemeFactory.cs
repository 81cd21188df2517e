/*
 * Discovers theme resource dictionaries in a directory with MEF and answers name-based queries
 * over them. The constructor builds a catalog of that directory and composes this instance so the
 * container fills the imported theme list. Every later member scans that list in order, matching
 * on the exported metadata name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using FenveZa.Core.UI;

namespace FenveZa.Core.ThemeManager
{
  internal sealed class ThemeFactory
  {
    [ImportMany("Theme")]
    private List<Lazy<ResourceDictionary, IExportThemeAttributeView>> _themes;
    private readonly CompositionContainer _container;

    public ThemeFactory(string directory)
    {
      var ac = new DirectoryCatalog(directory);
      _container = new CompositionContainer(ac);
      var batch = new CompositionBatch();
      batch.AddPart(this);
      _container.Compose(batch);

    }

    /// <summary>
    /// Gets the theme names from MEF.
    /// </summary>
    public IDictionary<string, string> Themes
    {
      get
      {
        var returnValue = new Dictionary<string, string>();

        foreach (var v in _themes)
        {
          // Key and value are both the theme name; a duplicate name among the exports makes Add
          // throw.
          returnValue.Add(v.Metadata.ThemeName, v.Metadata.ThemeName);
        }

        return returnValue;
      }
    }
    /// <summary>
    /// Gets the default theme defined by the MEF module Metadata
    /// </summary>
    public string DefaultThemeName
    {
      get
      {
        // Stays empty when no export is flagged as default; the first flagged export in list order
        // wins.
        var returnValue = "";

        foreach (var v in _themes)
        {
          if (v.Metadata.Default)
          {
            returnValue = v.Metadata.ThemeName;
            break;

          }
        }

        return returnValue;
      }
    }

    public bool IsValidThemeName(string themeName)
    {
      var returnValue = false;

      foreach (var v in _themes)
      {
        if (v.Metadata.ThemeName == themeName)
        {
          returnValue = true;
          break;

        }
      }

      return returnValue;
    }

    public ResourceDictionary GetTheme(string themeName)
    {
      if (!IsValidThemeName(themeName)) { return null; }

      ResourceDictionary returnValue = null;

      foreach (var v in _themes)
      {
        if (v.Metadata.ThemeName == themeName)
        {
          // Reading Value is where the lazy export creates the dictionary.
          returnValue = v.Value;
          break;

        }
      }

      return returnValue;


    }


  }
}
