using System;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils;

namespace FenveZa.Services.Files.Extensions
{
  /// <summary>
  /// Exported both as a regular file-type info and as itself, so it can be imported directly as the
  /// default and also appears among all known types.
  /// </summary>
  [Export(typeof(IFileTypeExtensionInfo))]
  [Export]
  public class UnknownFileExtensionInfo : IFileTypeExtensionInfo
  {
    /// <summary>
    /// Gets the file type extension.
    /// </summary>
    public string Extension => "*";

    /// <summary>
    /// Gets the file type caption.
    /// </summary>
    public string Caption => "External File";

    /// <summary>
    /// Gets the file type description.
    /// </summary>
    public string Description => "";

    /// <summary>
    /// Gets the file type enabled image.
    /// </summary>
    public Uri EnabledImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/File.png");

    /// <summary>
    /// Gets the file type disabled image.
    /// </summary>
    public Uri DisabledImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/File.png");

    /// <summary>
    /// Gets the image used for showing the file extension when a new file is created.
    /// </summary>
    public Uri NewImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/File.png");

    /// <summary>
    /// Gets the file type handler.
    /// </summary>
    public IFileTypeHandler Handler => null;
  }
}
