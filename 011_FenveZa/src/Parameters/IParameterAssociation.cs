namespace FenveZa.Parameters
{
  /// <summary>
  /// Represents an association to another device parameter
  /// </summary>
  public interface IParameterAssociation
  {
    /// <summary>
    /// Gets the referenced parameter
    /// </summary>
    IParameter2 Parameter { get; }

    /// <summary>
    /// Gets the type of association that is in place between the parameters
    /// </summary>
    AssociationType AssociationType { get; }

    /// <summary>
    /// Gets the flags (attributes) being associated e.g. value, units.
    /// </summary>
    AssociationFlags AssociationFlags { get; }
  }
}
