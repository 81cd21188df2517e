using System;

namespace FenveZa.Services.Devices
{
  /// <summary>
  /// Additional options required when Default method is called.
  /// </summary>
  [Flags]
  public enum DefaultOptions
  {
    /// <summary>
    /// No options - default behaviour.
    /// </summary>
    None = 0x00,
    /// <summary>
    /// Do not rename the drive. By default the drive will be renamed; "DEFAULT" appended.
    /// </summary>
    KeepName = 0x0001,
    /// <summary>
    /// Target drive to remain in same directory if it's disk based. By default the target
    /// drive is moved to the appropriate directory defined ad "Drives" under "FileLocations"
    /// </summary>
    DontChangeDirectory = 0x0002,
    /// <summary>
    /// Keep the existing drive properties. By default these are cleared.
    /// </summary>
    KeepProperties = 0x0004,
    // The names the device database (FenveZa.Services.Database.MarvinDeviceData) tests the same flags by.
    MaintainName = KeepName,
    NoRenameFolder = DontChangeDirectory,
    RemoveProperties = KeepProperties,
    // The media card manager (FenveZa.Connect.Views.MediaCard) asks for a backup when defaulting.
    BackUp = 0x0008,
    // Keep the drive's comms settings (FenveZa.Virgo.Project.Drives defaults a drive it adds from the network).
    KeepCommsSettings = 0x0010
  }
}
