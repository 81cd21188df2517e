namespace FenveZa.Parameters
{
  /// <summary>
  /// Association type. Associations can be one-way or two-way.
  /// </summary>
  /// <remarks>
  /// This must match the DD enum AssocType in MaxEnums.h
  /// </remarks>
  public enum AssociationType
  {
    /// <summary>
    /// This association affects the target one-way.
    /// </summary>
    Affects = 0,
    /// <summary>
    /// This association is affected by the target one-way.
    /// </summary>
    AffectedBy,
    /// <summary>
    /// This association mutually affects the target, two-way.
    /// </summary>
    Associated
  }
}
