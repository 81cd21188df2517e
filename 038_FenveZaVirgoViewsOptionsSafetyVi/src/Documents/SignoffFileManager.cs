/*
 * Finds sign-off PDFs in the slot folder whose names start with a fixed base name and end in .pdf.
 * Generating new paths and finding the latest file are delegated to the slot folder manager using
 * the same name parts. FindAllFileInfos lists the matching files itself and creates the folder
 * first if it does not exist.
 */
using System;
using System.IO;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
    internal class SignoffFileManager
    {
        #region Constants

        /// <summary>
        /// Together with the extension, this base name is used both for new file paths and for the
        /// search pattern, so changing it changes which existing files are found.
        /// </summary>
        private const string BaseFilename = "Project Configuration";
        private const string FileExtension = ".pdf";

        #endregion // Constants

        #region Fields

        private readonly SlotFolderManager _slotFolderManager;

        /// <summary>
        /// A static logger for the class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors

        public SignoffFileManager(SlotFolderManager slotFolderManager)
        {
            this._slotFolderManager = slotFolderManager;
        }

        #endregion // Constructors

        #region Public Properties

        public DirectoryInfo SlotDirectoryInfo
        {
            get { return _slotFolderManager.SlotDirectoryInfo; }
        }

        public FileInfo LastReportFileInfo
        {
            // Recomputed on every read by asking the slot folder manager; nothing is cached here.
            get { return _slotFolderManager.FindLastFileInfo(BaseFilename, FileExtension); }
        }

        #endregion // Public Properties

        #region Public Methods

        public FileInfo GenerateNewFileInfo(DateTime signoffStartTime)
        {
            // The start time is passed straight through; how it affects the path is decided by the
            // slot folder manager.
            return _slotFolderManager.GenerateNewFileInfo(BaseFilename, FileExtension, signoffStartTime);
        }

        public FileInfo[] FindAllFileInfos()
        {
            if (this._slotFolderManager.SlotDirectoryInfo != null)
            {
                if (this._slotFolderManager.SlotDirectoryInfo.Exists == false)
                {
                    // Creating the folder and refreshing the DirectoryInfo makes Exists true,
                    // which, as the log line states, lets events for sign-off files subscribe to
                    // it.
                    this._slotFolderManager.SlotDirectoryInfo.Create();
                    this._slotFolderManager.SlotDirectoryInfo.Refresh();
                    Logger.Info("Slot folder created and refreshed so events for sign-off files can subscribe.");
                }

                // The pattern expands to "Project Configuration*.pdf" and is searched in the top
                // folder only. A folder with no matches yields an empty array, while an undefined
                // folder yields null below.
                string searchPattern = string.Format("{0}*{1}", BaseFilename, FileExtension);
                FileInfo[] sortedFileInfos = this._slotFolderManager.SlotDirectoryInfo
                    .GetFiles(searchPattern, SearchOption.TopDirectoryOnly);
                Logger.Debug("Found {0} sign-off documents in slot folder {1}",
                    sortedFileInfos.Length, this._slotFolderManager.SlotDirectoryInfo.FullName);
                return sortedFileInfos;
            }

            Logger.Warn("Failed to find files because slot folder is not defined.");
            return null;
        }

        #endregion // Public Methods
    }
}
