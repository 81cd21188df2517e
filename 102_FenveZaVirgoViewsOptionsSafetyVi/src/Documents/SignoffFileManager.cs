/*
 * Manages the PDF sign-off files kept in one safety module's slot folder, which the
 * SlotFolderManager supplied at construction owns and locates. Every lookup, new-name request and
 * search uses the same fixed base name and extension, so only files named that way are found. When
 * FindAllFileInfos finds the folder missing, it creates the folder and returns null instead of an
 * empty array.
 */
using System;
using System.Diagnostics;
using System.IO;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
  internal class SignoffFileManager
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// All methods share these two values, so changing either one hides sign-off files written
    /// under the old name.
    /// </summary>
    private const string BaseFilename = "Project Configuration";
    private const string FileExtension = ".pdf";

    private readonly SlotFolderManager _slotFolderManager;

    public SignoffFileManager(SlotFolderManager slotFolderManager)
    {
      _slotFolderManager = slotFolderManager;
    }
    
    /// <summary>
    /// Info for safety module's project slot folder.
    /// </summary>
    [DebuggerStepThrough]
    public DirectoryInfo SlotDirectoryInfo => _slotFolderManager.SlotDirectoryInfo;

    /// <summary>
    /// Finds file info for the last file of this slot.
    /// </summary>
    [DebuggerStepThrough]
    public FileInfo LastReportFileInfo => _slotFolderManager.FindLastFileInfo(BaseFilename, FileExtension);

    /// <summary>
    /// Generates file info for a new sign-off file for the given sign-off start time.
    /// </summary>
    [DebuggerStepThrough]
    public FileInfo GenerateNewFileInfo(DateTime signoffStartTime) => _slotFolderManager.GenerateNewFileInfo(BaseFilename, FileExtension, signoffStartTime);

    /// <summary>
    /// Returns the top-level files matching "Project Configuration*.pdf", or null when the folder
    /// does not exist yet or is undefined, so callers must handle null.
    /// </summary>
    [DebuggerStepThrough]
    public FileInfo[] FindAllFileInfos()
    {
      if (_slotFolderManager.SlotDirectoryInfo != null &&
          _slotFolderManager.SlotDirectoryInfo.Exists)
      {
        var filenamePattern = string.Format("{0}*{1}", BaseFilename, FileExtension);
        
        var result = _slotFolderManager.SlotDirectoryInfo.GetFiles(filenamePattern, SearchOption.TopDirectoryOnly);
        Logger.Debug("Found {0} sign-off documents in slot folder {1}", result.Length, _slotFolderManager.SlotDirectoryInfo.FullName);
        return result;
      }

      // A defined but missing folder is created here so it exists for later watchers, but this
      // call still returns null.
      if (_slotFolderManager.SlotDirectoryInfo != null)
      {
        _slotFolderManager.SlotDirectoryInfo.Create();
        Logger.Info("Slot folder created so events for sign-off files can subscribe.");
      }
      else
      {
        Logger.Warn("Failed to find files because slot folder is not defined.");
      }

      return null;
    }
  }
}
