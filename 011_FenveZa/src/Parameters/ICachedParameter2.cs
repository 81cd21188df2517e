namespace FenveZa.Parameters
{
  /// <summary>
  /// Represents a parameter whose value can be persisted to a drive but has not yet been.
  /// This extension for performance optimisation for lazy refresh
  /// </summary>
  public interface ICachedParameter2 : ICachedParameter
  {
    /// <summary>
    /// Updates the underlying parameter object with actual data read from the device.
    /// </summary>
    void Update();
  }
}
