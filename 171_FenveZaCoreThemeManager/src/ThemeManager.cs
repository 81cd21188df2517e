/*
 * Exported through MEF as the theme manager, it keeps one root resource dictionary whose first
 * merged entry is the active theme. Initialise creates that root and a factory over the theme
 * directory, applies the initial theme without raising ThemeChanged, and puts the root at the
 * front of the application's merged dictionaries. Later theme changes swap only that first entry,
 * so every place the root was merged into shares the swap. Built themes, with their matching
 * assembly sub-themes merged in, are cached per name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.Contracts;
using System.Windows;
using FenveZa.Core.UI;

namespace FenveZa.Core.ThemeManager
{
  [Export(typeof(IThemeManager))]
  internal sealed class ThemeManager : IThemeManager
  {

    [ImportMany("AssemblyTheme")]
    private List<Lazy<ResourceDictionary, IExportAssemblyThemeAttributeView>> _assemblyThemes = new List<Lazy<ResourceDictionary, IExportAssemblyThemeAttributeView>>();
    private ThemeFactory _factory;
    private string _currentThemeName = "";
    private string _themeDirectory = "";
    /// <summary>
    /// A cached theme already carries its sub-themes, so they are merged only once per name.
    /// </summary>
    private readonly Dictionary<string, ResourceDictionary> _themeCache = new Dictionary<string, ResourceDictionary>();
    private ResourceDictionary _themeResourceDict;

    public ThemeManager()
    {
    }
    public ThemeManager(string themeDirectory, string initialTheme)
    {
      Initialise(themeDirectory, initialTheme);
    }

    public ThemeManager(string themeDirectory, string initialTheme, FrameworkElement context)
    {
      Initialise(themeDirectory, initialTheme);
      InternalApplyTo(context);
    }
    public void Initialise(string themeDirectory, string initialTheme)
    {
      // The root dictionary doubles as the initialised flag, so a second call throws.
      if (_themeResourceDict != null) { throw new InvalidProgramException("Theme Manager is already initialised."); }
      _themeResourceDict = new ResourceDictionary();
      _factory = new ThemeFactory(themeDirectory);

      // An empty name picks the factory default; if there is none, the empty result makes SetTheme
      // throw ThemeNotFoundException. A null name sets no theme and leaves the root empty.
      if (initialTheme == "") { initialTheme = _factory.DefaultThemeName; }

      if (initialTheme != null)
      {
        SetTheme(initialTheme, true);
      }

      // Index 0 gives the root the lowest precedence, since later merged dictionaries win on
      // duplicate keys.
      Application.Current.Resources.MergedDictionaries.Insert(0, _themeResourceDict);
    }

    public string CurrentTheme
    {
      get { return _currentThemeName; }
      set { SetTheme(value); }
    }

    public IDictionary<string, string> ThemeNames { get { return _factory.Themes; } }


    public string DefaultThemeName { get { return _factory.DefaultThemeName; } }

    public void ApplyTo(FrameworkElement context)
    {
      InternalApplyTo(context);
    }

    private void SetTheme(string themeName, bool suppressEvent = false)
    {
      // Fails when no factory exists, as with the parameterless constructor before Initialise or
      // ThemeDirectory has run.
      if (_factory == null) { throw new InvalidOperationException("Theme directory hasn't been set"); }

      if (string.IsNullOrEmpty(themeName)) { throw new ThemeNotFoundException(); }

      // Setting the current name again does nothing and raises no event.
      if (themeName != _currentThemeName)
      {
        ResourceDictionary rd = null;
        if (!_themeCache.ContainsKey(themeName))
        {
          rd = _factory.GetTheme(themeName);
          if (rd == null) { throw new ThemeNotFoundException(); }
          // Next - see if there are any assembly sub-themes that run on top of this (for the theme group)
          foreach (var ast in _assemblyThemes)
          {
            if (ast.Metadata.AssociatedThemeName == themeName)
            {
              rd.MergedDictionaries.Add(ast.Value);
            }
          }

          _themeCache[themeName] = rd;
        }
        else
        {
          rd = _themeCache[themeName];
        }

        // Slot 0 of the root always holds the active theme: added on first use, replaced
        // afterwards, and read back by ApplyThirdPartyToolkitThemes.
        if (_themeResourceDict.MergedDictionaries.Count == 0)
        {
          _themeResourceDict.MergedDictionaries.Add(rd);
        }
        else
        {
          _themeResourceDict.MergedDictionaries[0] = rd;
        }

        _currentThemeName = themeName;
        // Now we use this to set any third party things such as Quanenia
        ApplyThirdPartyToolkitThemes();

        if (!suppressEvent)
        {
          if (ThemeChanged != null)
            ThemeChanged(this, EventArgs.Empty);
        }
      }
    }

    private void InternalApplyTo(FrameworkElement context)
    {
      // Each call merges the root once more, so applying it twice to one element merges it twice.
      if (context == null) { throw new ArgumentException("Context must be a FrameworkElement object"); }

      context.Resources.MergedDictionaries.Add(_themeResourceDict);

    }

    private void ApplyThirdPartyToolkitThemes()
    {
      // This sets up any themes that 'expose' the fact they are for 
      // required tool kits.  At the moment, this is just Quanenia and we have to put a declaration
      // into the XAML file that says what theme to switch on.  

      var td = _themeResourceDict.MergedDictionaries[0];

      // A theme opts into the Quanenia theme only by defining this key; without it the Quanenia
      // theme stays as it was.
      if (td.Contains("QuaneniaThemeName"))
      {
        try
        {
          // A non-string value fails the cast and a null value fails Equals; both land in the
          // catch, which sets MetroLight.
          var themeNameAt = (string)td["QuaneniaThemeName"];
          if (themeNameAt.Equals("System", StringComparison.CurrentCultureIgnoreCase)) { themeNameAt = "MetroLight"; } // Safe default for Windows 8
          QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentTheme = themeNameAt;
        }
        catch (Exception)
        {
          // Default to MetroLight
          QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentTheme = "MetroLight";
        }

      }
    }

    /// <summary>
    /// Returns a fresh dictionary with just the sub-themes associated with themeName, without the
    /// base theme itself.
    /// </summary>
    private ResourceDictionary GetGroupTheme(string themeName, string themeGroup)
    {
      var rd = new ResourceDictionary();

      foreach (var ast in _assemblyThemes)
      {
        if (ast.Metadata.AssociatedThemeName == themeName)
        {
          rd.MergedDictionaries.Add(ast.Value);
        }
      }
      return rd;
    }

    public string ThemeDirectory
    {
      get { return _themeDirectory; }
      set
      {
        _themeDirectory = value;
        // Only the factory is replaced; the cache, current name and root stay, so cached themes
        // keep coming from the earlier directory.
        _factory = new ThemeFactory(_themeDirectory);
      }
    }

    public event EventHandler ThemeChanged;


  }
}
