namespace FenveZa.Parameters
{
  /// <summary>
  /// Flags to specify the attributes being associated. A combination of flags can be
  /// specified too, eg AssociationFlags.Value | AssociationFlags.Range
  /// </summary>
  /// <remarks>
  /// This must match the DD enum AssocFlags in MaxEnums.h
  /// </remarks>
  [System.Flags]
  public enum AssociationFlags
  {
    /// <summary>
    /// Associate the value
    /// </summary>
    Value = 1 << 0,

    /// <summary>
    /// Associate visibility
    /// </summary>
    Visibility = 1 << 1,

    /// <summary>
    /// Associate writeability (true or false)
    /// </summary>
    Writeable = 1 << 2,

    /// <summary>
    /// Associate the min and max value
    /// </summary>
    Range = 1 << 3,

    /// <summary>
    /// Associate the units
    /// </summary>
    Units = 1 << 4,

    /// <summary>
    /// Associate the default value
    /// </summary>
    Default = 1 << 5
  }
}
