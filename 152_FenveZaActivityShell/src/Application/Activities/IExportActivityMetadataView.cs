namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Represents the metadata for <see cref="IActivity"/> that can be consumed via the MEF container.
  /// </summary>
  /// <remarks>
  /// The purpose of this is to ensure that the <see cref="ExportActivityAttribute.Ordinal"/> can be exposed.
  /// We cannot import an <see cref="ExportAttribute"/> subclass, and we cannot cast the container to retrieve
  /// an instance created with a <see cref="Lazy{T}"/> wrapper without forcing the container to create it.
  /// We require the ability to retrieve metadata about the export without having to create the export.
  /// Therefore we declare our metadata views, which are used by the MEF container to import metadata within
  /// <see cref="Lazy{T,TMetadata}"/> constructs.
  /// </remarks>
  public interface IExportActivityMetadataView
  {
    /// <summary>
    /// Gets or sets initialization order amongst all available Activities
    /// </summary>
    int Ordinal { get; }
  }
}
