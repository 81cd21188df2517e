using System;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.ActivityShell.Application.Systems;

namespace FenveZa.ActivityShell.Application
{
  /// <summary>
  /// Owns the user settings of the shell and exports them as "UserSettings". The application
  /// calls Initialise once SystemInfo holds the paths, and Save when it shuts down.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class SettingsWrapper
  {
    private const string UserSettingsFileName = "UserSettings.xml";

    /// <summary>
    /// Identifies the user settings file; XMLSettingsProvider refuses a file with another Guid.
    /// </summary>
    private static readonly Guid UserSettingsGuid = new Guid("5d0c8f8e-6a2b-4c53-9b0e-2f4f6c1e7a31");

    [Export("UserSettings", typeof(ISettings))]
    public readonly ISettings _UserSettingsManager = new SettingsManager();

    /// <summary>
    /// Points the user settings at UserSettings.xml in the user data folder and loads them.
    /// </summary>
    public void Initialise()
    {
      _UserSettingsManager.SettingsProvider = new XMLSettingsProvider(
        Path.Combine(SystemInfo.UserAppDataFilesPath, UserSettingsFileName), UserSettingsGuid);
      _UserSettingsManager.Load();
    }

    public void Save()
    {
      _UserSettingsManager.Save();
    }
  }
}
