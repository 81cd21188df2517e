using System;

namespace FenveZa.Services.Files.Extensions
{
  /// <summary>
  /// Describes one file type: its extension, texts, images and the handler that opens it.
  /// </summary>
  public interface IFileTypeExtensionInfo
  {
    string Extension { get; }

    string Caption { get; }

    string Description { get; }

    Uri EnabledImageUri { get; }

    Uri DisabledImageUri { get; }

    Uri NewImageUri { get; }

    IFileTypeHandler Handler { get; }
  }
}
