/*
 * Holds the list of project command settings and looks up a setting's value by name. The default
 * list holds one checkbox setting whose names come from resources, or callers can supply their own
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.Properties;

namespace FenveZa.Connect.Views.ProjectOverview.Settings;

public class ProjectCommandSettings
{
    #region Properties

    public IEnumerable<IProjectCommandSetting> Settings { get; }

    #endregion

    #region Constructor

    public ProjectCommandSettings()
    {
        Settings = new List<IProjectCommandSetting>
        {
            new ProjectCommandSetting(Properties.Resources.StopOnFailureDisplayName,
                                      Properties.Resources.StopOnFailureSettings,
                                      isCheckbox: true)
        };
    }

    public ProjectCommandSettings(IEnumerable<IProjectCommandSetting> settings)
    {
        // A null list becomes an empty one, so lookups return null instead of failing.
        Settings = settings ?? new List<IProjectCommandSetting>();
    }

    #endregion

    #region Methods

    public object GetSettingValue(string settingName)
    {
        // Uses the first exact, case-sensitive name match. It returns null when no setting matches
        // or the match has no value yet; for the default checkbox that is until its first click.
        return Settings?.FirstOrDefault(s => s.SettingName == settingName)?.SettingValue;
    }

    #endregion
}
