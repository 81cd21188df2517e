/*
 * Handler signature for the SettingChanged event that ISettings raises.
 */
namespace FenveZa.ActivityShell.Application.Settings
{
    public delegate void SettingChangedEventHandler(object sender, SettingChangedEventArgs args);
}
