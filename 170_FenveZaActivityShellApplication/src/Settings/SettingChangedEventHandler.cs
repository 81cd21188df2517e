using System;

namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// Delegate to be implemented by subscribers.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The <see cref="SettingChangedEventArgs"/> instance containing the event data.</param>
    public delegate void SettingChangedEventHandler(object sender, SettingChangedEventArgs args);
}
