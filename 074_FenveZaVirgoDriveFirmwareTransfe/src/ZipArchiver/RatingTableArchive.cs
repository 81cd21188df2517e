/*
 * Reads rating tables from a password-protected zip that has parallel Control/ and Power/ folders.
 * Open checks that the file is a zip, extracts both folders' index XML into a random temporary
 * working folder, and loads the control index into a RatingTableIndex. GetRatingTableFiles asks
 * that index for the file name that matches a drive model and extracts the matching .bin from both
 * folders. Open must succeed before GetRatingTableFiles, which otherwise finds a null zip or index
 * and returns false. The zip stays open from Open until Dispose.
 */
using Ionic.Zip;
using System;
using System.IO;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver
{
    /// <summary>
    /// Implements IDisposable because the ZipFile created in Open holds the archive file until it
    /// is disposed.
    /// </summary>
    internal class RatingTableArchive : IDisposable
    {
        #region Fields

        /// <summary>Defines the ControlTableFolderName</summary>
        private const string ControlTableFolderName = "Control/";

        /// <summary>Defines the PowerTableFolderName</summary>
        private const string PowerTableFolderName = "Power/";

        /// <summary>Defines the IndexFileName</summary>
        private const string IndexFileName = "Rating Table Index.xml";

        /// <summary>Defines the _fileName</summary>
        private readonly string _fileName;

        /// <summary>Defines the _password</summary>
        private readonly string _password;

        /// <summary>Defines the _workingFolderPath</summary>
        private readonly string _workingFolderPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>Defines the _disposed</summary>
        private bool _disposed;

        /// <summary>Defines the _zipFile</summary>
        private ZipFile _zipFile;

        /// <summary>Defines the _controlIndexFileName</summary>
        private string _controlIndexFileName;

        /// <summary>Defines the _powerIndexFileName</summary>
        private string _powerIndexFileName;


        #endregion

        #region Properties

        /// <summary>Gets the Index</summary>
        internal RatingTableIndex Index { get; private set; }

        /// <summary>Gets the RatingTableFileName</summary>
        internal string RatingTableFileName { get; private set; }

        /// <summary>
        /// Appended to the name the index returns. For example, "ABC" becomes "ABC.bin", which is
        /// looked up as Control/ABC.bin and Power/ABC.bin.
        /// </summary>
        private string RatingTableFileExtension = ".bin";
        #endregion
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RatingTableArchive" /> class.</summary>
        /// <param name="fileName">The fileName<see cref="string" /></param>
        /// <param name="password">The password<see cref="string" /></param>
        public RatingTableArchive(string fileName, string password)
        {
            // The constructor only stores its arguments. No file is touched until Open.
            _fileName = fileName;
            _password = password;
        }

        #endregion

        #region Destructors

        /// <summary>The RatingTableArchive</summary>
        ~RatingTableArchive()
        {
            // The finalizer calls Dispose, which sets the disposed flag and closes the zip file.
            if (!_disposed)
            {
                Dispose();
            }
        }

        #endregion

        #region Methods

        /// <summary>The Open</summary>
        /// <returns>The <see cref="bool" /></returns>
        public bool Open()
        {
            var retVal = false;
            CheckNotDisposed();

            // An empty, missing or non-zip path returns false before any ZipFile or temporary
            // folder is created.
            if (string.IsNullOrEmpty(_fileName) || !File.Exists(_fileName) || !RatingTableUpdater.IsZipFile(_fileName))
            {
                return retVal;
            }

            _zipFile = new ZipFile(_fileName);
            // The password is set before any extraction, so it is used when the entries below are
            // extracted.
            _zipFile.Password = _password;

            Directory.CreateDirectory(_workingFolderPath);
            // ZipEntry.Extract(string) treats its argument as a base directory and keeps the
            // entry's folder path. These random names therefore become folders, and the index ends
            // up at <random>\Control\Rating Table Index.xml.
            _controlIndexFileName = Path.Combine(_workingFolderPath, Path.GetRandomFileName());
            _powerIndexFileName = Path.Combine(_workingFolderPath, Path.GetRandomFileName());

            var controlRatingTableIndexFile = ExtractFileFromZip(ControlTableFolderName + IndexFileName,
                    _controlIndexFileName);

            // The power index is extracted only when the control index exists in the archive.
            if (controlRatingTableIndexFile)
            {
                ExtractFileFromZip(PowerTableFolderName + IndexFileName, _powerIndexFileName);
            }

            // Both extracted index files must be present, at the paths that Extract produced, for
            // Open to succeed.
            if (!File.Exists(_controlIndexFileName + "\\Control\\Rating Table Index.xml") ||
                !File.Exists(_powerIndexFileName + "\\Power\\Rating Table Index.xml"))
            {
                retVal = false;
            }
            else
            {
                // Only the control index is loaded. The power index is required to exist but is
                // not parsed.
                Index = new RatingTableIndex(_controlIndexFileName + "\\Control\\Rating Table Index.xml");
                Index.Open();
                retVal = true;
            }

            return retVal;
        }

        /// <summary>The GetRatingTableFiles</summary>
        /// <param name="driveModel">The driveModel<see cref="DriveModelEntry" /></param>
        /// <param name="controlTableFileName">The controlTableFileName<see cref="string" /></param>
        /// <param name="powerTableFileName">The powerTableFileName<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        public bool GetRatingTableFiles(DriveModelEntry driveModel, string controlTableFileName,
            string powerTableFileName)
        {
            CheckNotDisposed();
            if (driveModel == null)
            {
                return false;
            }

            if (_zipFile == null)
            {
                return false;
            }

            if (Index == null)
            {
                return false;
            }

            // A null name from the index, returned when no model matches or the drive is newer,
            // concatenates as empty. This gives ".bin", so the lookups search for Control/.bin and
            // Power/.bin.
            RatingTableFileName = Index.GetRatingTableFileName(driveModel)+ RatingTableFileExtension;

            // The control table is extracted first and the power table is tried only after it.
            // True requires both, each placed under its argument as a base directory, for example
            // controlTableFileName\Control\ABC.bin.
            if (ExtractFileFromZip(ControlTableFolderName + RatingTableFileName, controlTableFileName))
            {
                if (!ExtractFileFromZip(PowerTableFolderName + RatingTableFileName, powerTableFileName))
                {
                    return false;

                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>The CheckNotDisposed</summary>
        /// <returns>The <see cref="bool" /></returns>
        private bool CheckNotDisposed()
        {
            if (_disposed)
            {
                return false;
            }

            return true;
        }

        /// <summary>The ExtractFileFromZip</summary>
        /// <param name="fileNameInZip">The fileNameInZip<see cref="string" /></param>
        /// <param name="destinationFileName">The destinationFileName<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool ExtractFileFromZip(string fileNameInZip, string destinationFileName)
        {
            // Matching is an exact, case-sensitive comparison with the entry's stored path, which
            // uses forward slashes as in the folder constants. The first match is extracted.
            foreach (var zipEntry in _zipFile.Entries)
            {
                if (zipEntry.FileName == fileNameInZip)
                {
                    zipEntry.Extract(destinationFileName);
                    return true;
                }
            }

            return false;
        }

        /// <summary>The TidyUpTempFiles</summary>
        private void TidyUpTempFiles()
        {
            // Deletes the two extracted index files and then the working folder.
            CheckNotDisposed();
            if (!string.IsNullOrEmpty(_controlIndexFileName + "\\Control\\Rating Table Index.xml") && File.Exists(_controlIndexFileName + "\\Control\\Rating Table Index.xml"))
            {
                File.Delete(_controlIndexFileName + "\\Control\\Rating Table Index.xml");
            }

            if (!string.IsNullOrEmpty(_powerIndexFileName + "\\Power\\Rating Table Index.xml") && File.Exists(_powerIndexFileName + "\\Power\\Rating Table Index.xml"))
            {
                File.Delete(_powerIndexFileName + "\\Power\\Rating Table Index.xml");
            }

            if (Directory.Exists(_workingFolderPath))
            {
                Directory.Delete(_workingFolderPath);
            }
        }

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            // Disposing releases the zip and marks the instance. A second call, including one from
            // the finalizer, returns at the guard above.
            if (_zipFile != null)
            {
                _zipFile.Dispose();
                _zipFile = null;
            }
            _disposed = true;
        }
        #endregion
    }
}
