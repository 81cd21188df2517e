/*
 * Wraps an existing sign-off file on disk. The constructor captures the file's name without
 * extension, its creation time and its owner account for display. Open and Print pass the file's
 * full path to Process.Start, the second time with the print verb. Failures in either method are
 * caught and reported in a warning message box over the main window rather than thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using SR = FenveZa.Virgo.Views.Options.SafetyViews.Strings.SR;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Documents
{
    /// <summary>
    /// This class generates file based on a template.
    /// </summary>
    public class SignoffDocument
    {
        #region Membership
        private readonly FileInfo _fileInfo;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion // Membership

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="SignoffDocument" /> class.
        /// </summary>
        /// <param name="fileInfo">The information about the file being represented.</param>
        public SignoffDocument(FileInfo fileInfo)
        {
            Requires.NotNull(fileInfo, "fileInfo");
            Logger.Debug("Creating sign-off document from file {0}", fileInfo.FullName);
            _fileInfo = fileInfo;
            Name = Path.GetFileNameWithoutExtension(fileInfo.Name);
            CreatedDateTime = fileInfo.CreationTime;
            // The owner is read from the file's access control list and translated to an
            // NTAccount, so Author holds a domain and user name rather than a SID.
            Author = fileInfo.GetAccessControl().GetOwner(typeof(NTAccount)).ToString();
        }
        #endregion // Construction
        #region Properties
        public string Name { get; private set; }
        public DateTime CreatedDateTime { get; private set; }
        public string Author { get; private set; }
        #endregion // Properties
        #region Methods
        internal void Open()
        {
            // Refresh rereads the file state, so Exists reflects a deletion that happened after
            // construction.
            _fileInfo.Refresh();
            if (_fileInfo.Exists)
            {
                try
                {
                    Logger.Debug("Opening file {0}", _fileInfo.FullName);
                    // Any exception from starting the path is logged with its details and shown to
                    // the user; it is not rethrown.
                    Process.Start(_fileInfo.FullName);
                }
                catch (Exception e)
                {
                    string message = string.Format(SR.SignoffDocument_FileOpenError, _fileInfo.FullName);
                    MessageBox.Show(Application.Current.MainWindow, message, SR.SignoffDocument_FileOpenTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    Logger.Warn(e, message);
                }
            }
            else
            {
                // A missing file only produces the message box; unlike an open failure, nothing is
                // logged.
                string message = string.Format(SR.SignoffDocument_FileMissingError, _fileInfo.FullName);
                MessageBox.Show(Application.Current.MainWindow, message, SR.SignoffDocument_FileOpenTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        
        internal void Print()
        {
            try
            {
                // The print verb is used with CreateNoWindow set, and the file's existence is not
                // checked first. The started process is not waited on, so only failures to start
                // it reach the catch below.
                Process printProcess = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        CreateNoWindow = true,
                        Verb = "print",
                        FileName = _fileInfo.FullName
                    }
                };
                printProcess.Start();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to print file");
                MessageBox.Show(Application.Current.MainWindow, SR.SignoffDocument_PrintError, SR.SignoffDocument_PrintTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion // Methods
    }
    
}
