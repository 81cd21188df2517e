/*
 * Represents one user-facing project command option that the view can bind to. It holds a display
 * name, a lookup name, a checkbox flag and an on/off state. Clicking it runs a command that, for a
 * checkbox, copies the current on/off state into SettingValue, which callers read back by setting
 * name.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Properties;
using System.Windows.Input;

namespace FenveZa.Connect.Views.ProjectOverview.Settings;

public class ProjectCommandSetting : ViewModelBase, IProjectCommandSetting
{
    #region Fields

    private bool _isOn = false;

    #endregion

    #region Properties

    public string DisplayName { get; }

    public string SettingName { get; }

    /// <summary>
    /// Holds whatever was last stored; for a checkbox it is a boxed bool once clicked, and null
    /// before the first click.
    /// </summary>
    public object SettingValue { get; set; }

    public bool IsCheckbox { get; }

    public ICommand SettingClickedCommand { get; }

    public bool IsOn
    {
        get => _isOn;
        set
        {
            if (_isOn == value)
            {
                return;
            }

            _isOn = value;
            // Raised only on a real change, so bindings are not notified for repeated identical
            // values.
            RaisePropertyChanged(nameof(IsOn));
        }
    }

    #endregion

    #region Constructor

    public ProjectCommandSetting(string displayName, string settingName, bool isCheckbox)
    {
        DisplayName = displayName;
        SettingName = settingName;
        IsCheckbox = isCheckbox;
        SettingClickedCommand = new DelegateCommand(OnSettingClicked);
    }

    #endregion

    #region Methods

    private void OnSettingClicked()
    {
        if (IsCheckbox)
        {
            // SettingValue captures IsOn as it stands when the command runs. For a setting that is
            // not a checkbox, a click changes nothing and the value is left to whoever sets it.
            SettingValue = IsOn;
        }
    }

    #endregion
}
