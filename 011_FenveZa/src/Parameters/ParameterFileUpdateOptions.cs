namespace FenveZa.Parameters
{
  /// <summary>
  /// Options regarding how parameter files are updated
  /// </summary>
  [System.Flags]
  public enum ParameterFileUpdateOptions
  {
    /// <summary>
    /// Process options
    /// </summary>
    /// <remarks>
    /// Currently required for backwards compatibility
    /// </remarks>
    IncludeOptions = 1,

    /// <summary>
    /// Fuzzy match option sets
    /// </summary>
    /// <remarks>
    /// Currently required for backwards compatibility
    /// </remarks>
    UpdateOnlyMatchingOptions = 2,

    /// <summary>
    /// Update existing parameters
    /// </summary>
    UpdateExistingValues = 4,

    /// <summary>
    /// Instead of failing a parameter set, replace it with the default value
    /// </summary>
    UseDefaultValueIfValueStatusBad = 8,

    /// <summary>
    /// Do not upload parameters if the device set is already applied
    /// </summary>
    /// <remarks>
    /// Normally, the check of the CRCs of the menus is done using the drive
    /// menu CRCs. If this option is true, it will instead compare the
    /// calculated CRCs of the parameter set with the menu CRCs. This may or
    /// may not improve performance - depending on how busy the drive
    /// comms route is.
    /// </remarks>
    SkipParametersIfDeviceMatches = 16,

    /// <summary>
    /// Skip parameter settings, update only fdbk CRC
    /// </summary>
    SkipParameters = 32,
    // Options ParameterFile.UpdateFromDevice (FenveZa.Parameters) reads.
    /// <summary>Values already in the file are updated too, not only the missing ones added.</summary>
    UpdateOverriddenValues = 64,
    /// <summary>The file's parameters are kept when the device matches it.</summary>
    KeepExisting = 128,
    /// <summary>With IfValid: a parameter whose device value is not valid goes back to its default.</summary>
    RemoveMissing = 256,
    /// <summary>Only valid device values are taken; others give the default.</summary>
    IfValid = 512,
    /// <summary>The option slots are updated too.</summary>
    UpdateOptions = 1024,
    /// <summary>With UpdateOptions: only slots holding the same option type are updated.</summary>
    OnlySameType = 2048
    ,
    // What a file made from a device takes from it (device support, FenveZa.DeviceSupport).
    IncludeConfiguration = 4096,
    IncludeGroups = 8192,
    IncludeParameters = 16384,
    // Names the drive factory (FenveZa.Virgo.Project.Drives) uses to fill a partial file from a drive.
    OnlyUpdateParametersInFile = UpdateExistingValues,
    MarkAsNonDefault = 32768,
    DontUpdateValueReferences = 65536
  }
}
