using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using FenveZa.ActivityShell.Application.Files;
using FenveZa.Common.Utils.General;

namespace FenveZa.Services.Files.Extensions
{
  /// <summary>
  /// Exported under two contracts, so the recent-files list and callers of IFileExtensionManager
  /// both resolve to this class.
  /// </summary>
  [Export(typeof(IFileExtensionManager))]
  [Export(typeof(IRecentFileHandler))]
  public class FileExtensionManager : IFileExtensionManager, IRecentFileHandler
  {
    [Import]
    private UnknownFileExtensionInfo _defaultFileExtensionInfo;

    /// <summary>
    /// File extensions.
    /// </summary>
    [ImportMany(typeof(IFileTypeExtensionInfo))]
    private IEnumerable<IFileTypeExtensionInfo> _knownFileExtensions;

    /// <summary>
    /// Generic file link file extension.
    /// </summary>
    private const string LinkFileExtension = ".link";

    /// <summary>
    /// Gets all file extension handler infos for the specified file. If the file cannot be handled, null is returned.
    /// Multiple file type handlers can be returned.
    /// </summary>
    /// <param name="filename">The filename.</param>
    public IFileTypeExtensionInfo[] GetFileExtensionHandlerInfos(string filename)
    {
      Requires.NotNullOrEmpty(filename, nameof(filename));

      string actualFilename = filename;
      // Link files are matched on the name of the file they point to, so "a.txt.link" becomes
      // "a.txt" and is looked up as ".txt". The suffix check is case-sensitive and ordinal on
      // culture rules.
      if (actualFilename.EndsWith(LinkFileExtension))
      {
        actualFilename = filename.Remove(actualFilename.Count() - LinkFileExtension.Count());
      }

      string ext = Path.GetExtension(actualFilename);
      // Unlike the image lookups, this comparison is case-sensitive, so ".TXT" does not match a
      // handler registered as ".txt". The "*" of the unknown-type info never equals a real
      // extension, so it is not returned here.
      IFileTypeExtensionInfo[] retval = _knownFileExtensions.Where(handler => ext == handler.Extension).ToArray();
      // An empty match yields null rather than an empty array; callers rely on that with "?.".
      if (retval.Length == 0)
      {
        return null;
      }

      return retval;
    }

    /// <summary>
    /// Gets the file extension handler info for the specified file. If the file cannot be handled, null is returned.
    /// In case there are multiple types of file handlers for the same file type, only the first handler will be returned.
    /// </summary>
    /// <param name="filename">The filename.</param>
    public IFileTypeExtensionInfo GetFileExtensionHandlerInfo(string filename)
    {
      return GetFileExtensionHandlerInfos(filename)?[0];
    }

    /// <summary>
    /// Gets a file extension handler for the specified file. If the file cannot be handled, null is returned.
    /// In case there are multiple types of file handlers for the same file type, only the first handler will be returned.
    /// </summary>
    /// <param name="filename">The filename.</param>
    public IFileTypeHandler GetFileExtensionHandler(string filename)
    {
      // The first matching info may have a null Handler, in which case null is returned just as
      // for an unknown type.
      return GetFileExtensionHandlerInfos(filename)?[0].Handler;
    }

    /// <summary>
    /// Opens the specified file if it is known.
    /// </summary>
    /// <param name="file">The file.</param>
    public bool Open(string file)
    {
      Requires.NotNullOrEmpty(file, nameof(file));
      // Checked before the lookup so a missing file returns false without consulting any handler.
      if (!File.Exists(file))
      {
        return false;
      }

      var handler = GetFileExtensionHandler(file);
      if (handler is null)
      {
        return false;
      }

      handler.LoadFile(file);
      return true;
    }

    /// <summary>
    /// Gets an image of a not touched file with the specified extension.
    /// </summary>
    /// <param name="fileext">The file extension.</param>
    public Uri GetNewFileImageUri(string fileext)
    {
      foreach (var fileTypeHandler in _knownFileExtensions)
      {
        // Case-insensitive, so ".TXT" and ".txt" find the same icon; the first registered match
        // wins.
        if (string.Equals(fileTypeHandler.Extension, fileext, StringComparison.OrdinalIgnoreCase))
        {
          return fileTypeHandler.NewImageUri;
        }
      }

      return null;
    }

    /// <summary>
    /// Gets an image of a touched file with the specified extension.
    /// </summary>
    /// <param name="fileext">The file extension.</param>
    public Uri GetFileImageUri(string fileext)
    {
      foreach (var fileTypeHandler in _knownFileExtensions)
      {
        if (string.Equals(fileTypeHandler.Extension, fileext, StringComparison.OrdinalIgnoreCase))
        {
          return fileTypeHandler.EnabledImageUri;
        }
      }

      return null;
    }

    /// <summary>
    /// Accepts every recent file; files with no handler are then ignored silently by Handle.
    /// </summary>
    bool IRecentFileHandler.CanHandle(RecentFile file)
    {
      return true;
    }

    void IRecentFileHandler.Handle(RecentFile file)
    {
      if (file is null)
      {
        throw new ArgumentNullException(nameof(file));
      }

      // A recent file whose handler is gone is skipped without error. Location is assumed non-null
      // here.
      GetFileExtensionHandler(file.Location.LocalPath)?.LoadFile(file.Location.LocalPath);
    }
  }
}
