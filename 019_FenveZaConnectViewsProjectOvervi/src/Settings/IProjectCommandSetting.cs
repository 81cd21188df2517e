/*
 * Named command setting holding an untyped, writable value, optionally shown as a checkbox.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Settings
{
    public interface IProjectCommandSetting
    {
        string DisplayName { get; }
        string SettingName { get; }
        object SettingValue { get; set; }
        bool IsCheckbox { get; }
    }
}
