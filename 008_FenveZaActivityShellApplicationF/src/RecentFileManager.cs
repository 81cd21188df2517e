using QuaneniaSoftware.Windows.DocumentManagement;
using FenveZa.ActivityShell.Application.Files;
using FenveZa.ActivityShell.Application.Systems;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Strings=FenveZa.ActivityShell.Application.Files.Strings;

namespace FenveZa.ActivityShell.Application.Files
{
  /// <summary>
  /// Manages the storing and availability of recently accessed files.
  /// </summary>
  [Export(typeof(IRecentFileManager))]
  public class RecentFileManager : RecentDocumentManager, IRecentFileManager, IPartImportsSatisfiedNotification
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="RecentFileManager"/> class.
    /// </summary>
    public RecentFileManager()
    {
      _recentFileStoreDirectory = SystemInfo.UserAppDataFilesPath;
      // Caps the list at eight entries; the base manager keeps the list within this count.
      MaxDocumentCount = MaxDocuments;
    }

    #endregion Constructor

    #region Variables

    private const int MaxDocuments = 8;
    private const string RecentFileStoreName = "RecentFiles.xml";
    private readonly string _recentFileStoreDirectory;

    #endregion Variables

    #region Properties

    /// <summary>
    /// Gets the full path to the recent file store.
    /// </summary>
    private string RecentFileStoreFullPath
    {
      get { return Path.Combine(_recentFileStoreDirectory, RecentFileStoreName); }
    }

    #endregion Properties

    #region IRecentFileManager

    /// <summary>
    /// Adds the specified file to the list of recently opened files.
    /// </summary>
    /// <param name="file">The file to add.</param>
    public void Add(RecentFile file)
    {
      if (file == null)
      {
        throw new ArgumentNullException("file", Strings.SR.AddFileManagerException);
      }
      // NotifyDocumentOpened returns the matching reference for this location, which is then given
      // the caller's name, description and large image.
      IDocumentReference document = NotifyDocumentOpened(file.Location, file.Name);
      document.Name = file.Name;
      document.Description = file.Description;
      document.ImageSourceLarge = new BitmapImage(file.ImageUri);
    }

    /// <summary>
    /// Removes the specified file
    /// </summary>
    /// <param name="file">The <see cref="RecentFile"/> to remove.</param>
    public void Remove(RecentFile file)
    {
      // A null file is rejected before its location is read; a null Location would throw before
      // reaching the empty path check.
      if (file == null || string.IsNullOrEmpty(file.Location.LocalPath))
      {
        throw new ArgumentException("A location to the recent file is needed.");
      }
      // Entries are matched by local path, so two URIs naming the same file count as one entry.
      IDocumentReference reference = Documents.FirstOrDefault(
                                           doc => doc.Location.LocalPath == file.Location.LocalPath);
      if (reference != null)
      {
        Documents.Remove(reference);
      }
    }

    /// <summary>
    /// Removes a file by the passed in path.
    /// </summary>
    /// <param name="path"></param>
    public void Remove(string path)
    {
      if (string.IsNullOrEmpty(path))
      {
        throw new ArgumentException("A path to the recent file is needed.");
      }
      IDocumentReference reference = Documents.FirstOrDefault(
                                           doc => doc.Location.LocalPath == path);
      if (reference != null)
      {
        Documents.Remove(reference);
      }
    }

    /// <summary>
    /// Gets the last path.
    /// </summary>
    /// <returns></returns>
    public string GetLastPath()
    {
      // The most recently opened entry wins whatever its position in the list, and an empty list
      // gives null.
      IDocumentReference reference = Documents.OrderByDescending(
                                         doc => doc.LastOpenedDateTime)
                                        .FirstOrDefault();
      if (reference == null)
      {
        return null;
      }
      var uri = reference.Location;
      return uri == null ? null : uri.LocalPath;
    }

    #endregion IRecentFileManager

    #region Methods

    /// <summary>
    /// Saves the state of this instance.
    /// </summary>
    public void Save()
    {
      try
      {
        string recentFiles = Serialize();

        // The data folder may not exist on first run, so it is created before writing.
        if (!Directory.Exists(_recentFileStoreDirectory))
        {
          Directory.CreateDirectory(_recentFileStoreDirectory);
        }
        File.WriteAllText(RecentFileStoreFullPath, recentFiles);
      }
      catch (Exception ex)
      {
        // Errors are only logged, so a failed save never reaches the shutdown task.
        LogManager.GetCurrentClassLogger().Error(ex, "Failed to write to recent file store.");
        // No need to fail here, this isn't critical.
      }
    }

    /// <summary>
    /// Loads the recently closed files from a file store.
    /// </summary>
    public void Load()
    {
      if (File.Exists(RecentFileStoreFullPath))
      {
        try
        {
          Deserialize(File.ReadAllText(RecentFileStoreFullPath));

          // Stale paths are collected first and removed afterwards, because removing from
          // Documents while enumerating it would break the loop.
          List<string> toRemove = new List<string>();
          foreach (IDocumentReference doc in Documents)
          {
            string path = doc.Location.LocalPath;
            if (!File.Exists(path))
            {
              toRemove.Add(path);
            }
          }
          foreach (string path in toRemove)
          {
            Remove(path);
          }
        }
        catch (Exception ex)
        {
          // A corrupt store or unreadable entry is logged and otherwise ignored, so startup
          // continues with whatever list was loaded.
          LogManager.GetCurrentClassLogger().Error(ex, "Load");
        }
      }
    }
    public void OnImportsSatisfied()
    {
      // MEF calls this once imports are satisfied, so the list is loaded before any consumer uses
      // it.
      Load();
    }
    #endregion Methods
  }
}
