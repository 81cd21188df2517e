/*
 * Resolves a per-slot folder named "Slot" plus the slot number under the parent drive's file path,
 * and creates, deletes, looks up and names files in it. The folder is computed in the constructor
 * and again whenever a CTItem parent raises FilePathChanged, after which SlotFolderChanged is
 * raised. When the drive is not a CTItem or has no path, SlotDirectoryInfo is null and the file
 * methods log and return null or do nothing. Most file errors are caught and logged rather than
 * thrown.
 */
using FenveZa.Core.Data;
using FenveZa.Devices;
using NLog;
using System;
using System.IO;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    internal class SlotFolderManager : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public DirectoryInfo SlotDirectoryInfo { get; private set; }

        private readonly IDrive _parentDrive;
        private readonly int _slotNumber;

        public SlotFolderManager(IOption safetyOption)
        {
            _slotNumber = safetyOption.SlotNumber;
            _parentDrive = safetyOption.ParentDrive;

            // The handler keeps this object reachable from the drive until Dispose removes it.
            if (_parentDrive is CTItem)
                ((CTItem)_parentDrive).FilePathChanged += OnParentDrive_FilePathChanged;

            UpdateSlotDirectory();
        }

        public FileInfo CreateFile(string filename)
        {
            try
            {
                if (SlotDirectoryInfo == null)
                {
                    Logger.Warn("Failed to create file \"{0}\" because slot folder was not defined", filename);
                    return null;
                }

                // The slot folder is created only when a file is first written.
                if (!SlotDirectoryInfo.Exists)
                {
                    SlotDirectoryInfo.Create();
                }

                string path = Path.Combine(SlotDirectoryInfo.FullName, filename);
                // File.Create truncates an existing file, and Close releases the handle so later
                // callers can open it.
                File.Create(path).Close();

                return new FileInfo(path);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to create file {0}", filename);
                return null;
            }
        }

        public void RemoveFile(string filename)
        {
            try
            {
                if (SlotDirectoryInfo == null)
                {
                    Logger.Warn("Failed to remove file \"{0}\" because slot folder was not defined", filename);
                    return;
                }

                // With no folder there is nothing to delete, so this returns quietly.
                if (!SlotDirectoryInfo.Exists)
                {
                    return;
                }

                File.Delete(Path.Combine(SlotDirectoryInfo.FullName, filename));
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to remove file {0}", filename);
            }
        }

        public event EventHandler SlotFolderChanged;

        public void Dispose()
        {
            if (_parentDrive is CTItem)
                ((CTItem)_parentDrive).FilePathChanged -= OnParentDrive_FilePathChanged;
        }
        
        internal FileInfo GetFileInfo(string filename)
        {
            try
            {
                if (SlotDirectoryInfo == null)
                {
                    Logger.Warn("Failed to get file path for {0} because slot folder was not defined", filename);
                    return null;
                }

                // The returned FileInfo may point to a file or folder that does not exist yet.
                return new FileInfo(Path.Combine(SlotDirectoryInfo.FullName, filename));
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to get file path for {0}", filename);
                return null;
            }
        }

        /// <summary>
        /// Not wrapped in a try block, so exceptions from path handling reach the caller.
        /// </summary>
        public FileInfo GenerateNewFileInfo(string baseFilename, string fileExtension, DateTime timestamp)
        {
            if (SlotDirectoryInfo == null)
                return null;
            // The timestamp has one-second resolution, so a second file requested in the same
            // second with the same base name already exists and yields null.
            string aTimestamp = timestamp.ToString("yyMMddHHmmss");
            string newFilename = baseFilename + " " + aTimestamp + fileExtension;
            var fileInfo = new FileInfo(Path.Combine(SlotDirectoryInfo.FullName, newFilename));
            return fileInfo.Exists ? null : fileInfo;
        }

        public FileInfo FindLastFileInfo(string baseFilename, string fileExtension)
        {
            if (SlotDirectoryInfo == null)
                return null;
            try
            {
                // The wildcard also matches any other file whose name starts with the base name
                // and ends with the extension.
                string theFilter = baseFilename + "*" + fileExtension;
                var theFileInfo = SlotDirectoryInfo.GetFiles(theFilter, SearchOption.TopDirectoryOnly)
                    .OrderBy(f => f.CreationTime).LastOrDefault();
                if (theFileInfo != null && theFileInfo.Exists)
                {
                    return theFileInfo;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to find last file in slot folder");
            }
            return null;
        }

        private void OnParentDrive_FilePathChanged(object sender, FilePathChangedEventArgs e)
        {
            UpdateSlotDirectory();
            // Copying the delegate to a local keeps a handler that unsubscribes between the check
            // and the call from causing a null reference.
            var handler = SlotFolderChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void UpdateSlotDirectory()
        {
            SlotDirectoryInfo = GetSlotDirectoryInfo();
        }

        private DirectoryInfo GetSlotDirectoryInfo()
        {
            try
            {
                var item = _parentDrive as CTItem;
                if (item == null)
                {
                    Logger.Warn("Cannot determine slot folder because parent drive is not a CTItem");
                    return null;
                }

                string drivePath = item.FilePath;
                if (string.IsNullOrEmpty(drivePath))
                {
                    Logger.Warn("Cannot determine slot folder because parent drive has no path defined");
                    return null;
                }

                // For slot 2 this yields a folder "Slot2" directly under the drive's path.
                string slotFolderName = string.Format("Slot{0}", _slotNumber);
                return new DirectoryInfo(Path.Combine(drivePath, slotFolderName));
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to get slot folder path");
                return null;
            }
        }

        
    }
}
