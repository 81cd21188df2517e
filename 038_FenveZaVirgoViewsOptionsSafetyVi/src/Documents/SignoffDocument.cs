/*
 * Wraps one sign-off file from the slot folder for display and shell actions. The constructor
 * takes a one-time snapshot of the file's name without extension, its creation time and its owner
 * account, so those values do not follow later changes to the file. Open and Print pass the full
 * path to the Windows shell. Open uses the default action and Print uses the print verb. Both show
 * a failure as a warning box over the application's main window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
    /// <summary>
    /// Represents a signoff document in the slot folder.
    /// </summary>
    public class SignoffDocument
    {
        #region Fields

        /// <summary>
        /// A static logger for the class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Kept so that Open and Print act on the path given at construction.
        /// </summary>
        private readonly FileInfo _fileInfo;

        #endregion // Fields

        #region Constructors

        public SignoffDocument(FileInfo fileInfo)
        {
            Requires.NotNull(fileInfo, "fileInfo");

            Logger.Debug("Creating sign-off document from file {0}", fileInfo.FullName);

            this._fileInfo = fileInfo;
            this.Name = Path.GetFileNameWithoutExtension(fileInfo.Name);
            this.CreatedDateTime = fileInfo.CreationTime;
            this.Author = fileInfo.GetAccessControl()
                .GetOwner(typeof(NTAccount)).ToString();
        }

        #endregion // Constructors

        #region Public Properties

        public string Name { get; private set; }

        public DateTime CreatedDateTime { get; private set; }

        public string Author { get; private set; }

        #endregion // Public Properties


        #region Internal Methods

        internal void Open()
        {
            // FileInfo caches its state, so Refresh is needed to see a file deleted or created
            // since construction; without it Exists could report a stale value.
            this._fileInfo.Refresh();
            if (this._fileInfo.Exists)
            {
                try
                {
                    Logger.Debug("Opening file {0}", this._fileInfo.FullName);
                    // Starting a document path opens it in whatever application the shell
                    // associates with its extension.
                    Process.Start(this._fileInfo.FullName);
                }
                catch (Exception ex)
                {
                    string messageFmt = SR.SignoffDocument_FileOpenError;
                    string message = string.Format(messageFmt, this._fileInfo.FullName);
                    MessageBox.Show(Application.Current.MainWindow, message, 
                        SR.SignoffDocument_FileOpenTitle, MessageBoxButton.OK, MessageBoxImage.Warning);

                    Logger.Warn(ex, message);
                }
            }
            else
            {
                // A missing file is only reported to the user; unlike the launch failure above, it
                // is not logged.
                string messageFmt = SR.SignoffDocument_FileMissingError;
                string message = string.Format(messageFmt, this._fileInfo.FullName);
                MessageBox.Show(Application.Current.MainWindow, message, 
                    SR.SignoffDocument_FileOpenTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        internal void Print()
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true, 
                    Verb = "print", 
                    FileName = this._fileInfo.FullName
                };

                Process process = new Process {StartInfo = processStartInfo};
                // The process is started without waiting. Only a failure to launch the associated
                // application's print action reaches the catch below, not the outcome of the print
                // itself.
                process.Start();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to print file");
                MessageBox.Show(Application.Current.MainWindow, SR.SignoffDocument_PrintError,
                    SR.SignoffDocument_PrintTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion // Internal Methods
    }
}
