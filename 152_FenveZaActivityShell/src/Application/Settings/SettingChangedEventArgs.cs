/*
 * Mutable event data for a setting change, with key, old and new values. The parameterless
 * constructor leaves all three null for the caller to set.
 */
using System;

namespace FenveZa.ActivityShell.Application.Settings
{
  public class SettingChangedEventArgs : EventArgs
  {
    public SettingChangedEventArgs()
    {
    }

    public SettingChangedEventArgs(string Key, object OldValue, object NewValue)
    {
      this.Key = Key;
      this.OldValue = OldValue;
      this.NewValue = NewValue;
    }

    public string Key { get; set; }
    public object OldValue { get; set; }
    public object NewValue { get; set; }
  }
}
