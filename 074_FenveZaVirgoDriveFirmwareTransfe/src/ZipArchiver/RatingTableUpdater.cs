/*
 * Drives a rating table update for one device over a Connection. OpenArchive reads a module count,
 * opens the archive, and builds a DriveModelEntry by reading every indexed parameter and the
 * version parameter from the drive. It then extracts the matching control and power tables to
 * temporary folders and starts a control table transfer for each module. Each transfer subscribes
 * to the connection's progress and completion events. The completion handler disconnects, and
 * after a control table it starts the power table for the module number the loop last stored.
 * Events report each stage to the caller. The loop and the handler share _PowerModuleNumber,
 * _RatingTableFileName and _ControlTableDownloaded.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using FenveZa.CommsServer;
using FenveZa.Virgo.Drive.FirmwareTransfer.Events;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver
{
    /// <summary>Defines the <see cref="RatingTableUpdater" /></summary>
    public class RatingTableUpdater
    {
        #region Enums
        /// <summary>Enum of the rating table paths</summary>
        private enum RatingTablePath
        {
            /// <summary>Defines the Control</summary>
            Control,

            /// <summary>Defines the Power</summary>
            Power
        }

        #endregion

        #region Fields

        /// <summary>Defines the controlTableFilePath</summary>
        private string controlTableFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>Defines the powerTableFilePath</summary>
        private string powerTableFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>Defines the _connection</summary>
        private Connection _connection;

        /// <summary>Defines the _device</summary>
        private FenveZa.Devices.IDevice _device;

        /// <summary>Defines the _eCmpFilePaths</summary>
        private readonly string[] _eCmpFilePaths = { "/power/1{0}", "/power/0{0}" };

        /// <summary>Defines the _workingFilePath</summary>
        private string _workingFilePath;


        #endregion

        #region Properties

        /// <summary>Gets or sets the FileName</summary>
        public string FileName { get; set; }

        /// <summary>
        /// Full local path of the extracted control table for the current transfer.
        /// </summary>
        private string _controlTableFileName { get; set; }

        /// <summary>
        /// Full local path of the extracted power table, built in the completion handler.
        /// </summary>
        private string _powerTableFileName { get; set; }

        /// <summary>
        /// Set after a control transfer starts successfully and cleared by the completion handler
        /// after it tries the power transfer. This tells the handler that a power table should
        /// follow.
        /// </summary>
        private bool _ControlTableDownloaded = false;

        /// <summary>
        /// Copied from the archive so that the completion handler can build the power table path
        /// after OpenArchive has returned.
        /// </summary>
        private string _RatingTableFileName { get; set; }

        /// <summary>
        /// The 1-based module number for the current transfer. The completion handler reads it to
        /// target the power table path.
        /// </summary>
        private int _PowerModuleNumber { get; set; }

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RatingTableUpdater" /> class.</summary>
        /// <param name="device">The device<see cref="IDevice" /></param>
        /// <param name="fileName">The fileName<see cref="string" /></param>
        /// <param name="connection">The connection<see cref="Connection" /></param>
        public RatingTableUpdater(Devices.IDevice device, string fileName, Connection connection)
        {
            // The constructor only stores its arguments. No connection or file activity happens
            // until OpenArchive.
            _device = device;
            _connection = connection;
            FileName = fileName;
        }

        #endregion

        #region Events

        /// <summary>Defines the OpeningArchive</summary>
        public event EventHandler OpeningArchive;

        /// <summary>Defines the FoundPowerModules</summary>
        public event EventHandler FoundPowerModules;

        /// <summary>Defines the NoPowerModulesFound</summary>
        public event EventHandler NoPowerModulesFound;

        /// <summary>Defines the ReadingDriveRating</summary>
        public event EventHandler ReadingDriveRating;

        /// <summary>Defines the ReadingRatingTableFiles</summary>
        public event EventHandler ReadingRatingTableFiles;

        /// <summary>Defines the DownloadingControlTable</summary>
        public event EventHandler DownloadingControlTable;

        /// <summary>Defines the FileTransferProgressChanged</summary>
        public event EventHandler FileTransferProgressChanged;

        /// <summary>Defines the RatingTableDownloadFailed</summary>
        public event EventHandler RatingTableDownloadFailed;

        /// <summary>Defines the RatingTableDownloaded</summary>
        public event EventHandler RatingTableDownloaded;

        /// <summary>Defines the DownloadingPowerTable</summary>
        public event EventHandler DownloadingPowerTable;

        /// <summary>Defines the InvalidZipArchiveFile</summary>
        public event EventHandler InvalidZipArchiveFile;

        /// <summary>Defines the ArchiveTransferComplete</summary>
        public event EventHandler ArchiveTransferComplete;

        /// <summary>Defines the NoRatingTableFound</summary>
        public event EventHandler NoRatingTableFound;

        #endregion

        #region Methods

        /// <summary>The OpenArchive</summary>
        /// <returns>The <see cref="bool" /></returns>
        public bool OpenArchive()
        {
            var retVal = true;

            // Each event is raised only when it has subscribers.
            if (OpeningArchive != null)
            {
                OpeningArchive(this, new EventArgs());
            }

            var parameterValue = new ParameterValue();
            // The value read here is used as the module count.
            _connection.SynchronousReadParameter(0, 11, 71, out parameterValue);
            var numberOfModules = parameterValue.INTData;

            // With no modules, the archive is never opened and the run ends after
            // NoPowerModulesFound.
            if (numberOfModules == 0)
            {
                if (NoPowerModulesFound != null)
                {
                    NoPowerModulesFound(this, new EventArgs());
                }

                return false;
            }

            if (FoundPowerModules != null)
            {
                // The count is passed to subscribers in NumberOfPowerModulesArgs.
                FoundPowerModules(this, new NumberOfPowerModulesArgs(numberOfModules));
            }

            var ratingTableArchive = new RatingTableArchive(FileName, "<rating-archive-password>");
            // A missing, non-zip or incomplete archive is reported as InvalidZipArchiveFile.
            if (!ratingTableArchive.Open())
            {
                if (InvalidZipArchiveFile != null)
                {
                    InvalidZipArchiveFile(this, new EventArgs());
                }

                return false;
            }

            if (ReadingDriveRating != null)
            {
                ReadingDriveRating(this, new EventArgs());
            }

            // Keys are the ParameterIndex names. An archived DriveModel matches only when its
            // child element names are exactly the same set, because CompareByParameterValues
            // requires equal key sets.
            var userDriveModel = new DriveModelEntry();
            foreach (var parameterEntry in ratingTableArchive.Index.ParameterMap)
            {
                if (!_connection.SynchronousReadParameter(0, parameterEntry.Menu, parameterEntry.Parameter,
                    out parameterValue))
                {
                    // A failed parameter read ends the run without raising a failure event.
                    return false;
                }
                // Only a successful read's INTData is stored as the parameter value.
                userDriveModel.SetParameterValue(parameterEntry.Name, parameterValue.INTData, true);
            }

            // The version read is also checked; failing it ends the run without raising a failure
            // event.
            if (!_connection.SynchronousReadParameter(0, ratingTableArchive.Index.VersionNumberParameter.Menu,
                ratingTableArchive.Index.VersionNumberParameter.Parameter, out parameterValue))
            {
                return false;
            }

            // The cast reinterprets the bits, so a negative INTData becomes a large unsigned value
            // before conversion.
            var driveVersion = (uint)parameterValue.INTData;
            userDriveModel.VersionNumber = ConvertDriveVersionNumber(driveVersion);


            if (ReadingRatingTableFiles != null)
            {
                ReadingRatingTableFiles(this, new EventArgs());
            }


            // The two temporary paths act as base directories for extraction. This also fails when
            // the index reports the drive as newer than every match, or finds no match at all.
            if (!ratingTableArchive.GetRatingTableFiles(userDriveModel, controlTableFilePath, powerTableFilePath))
            {
                if (NoRatingTableFound != null)
                {
                    NoRatingTableFound(this, new EventArgs());
                }
                return false;
            }

            //Transfer the rating tables to each power module.

            for (var i = 1; i <= numberOfModules; i++)
            {
                // Prepare values
                _RatingTableFileName = ratingTableArchive.RatingTableFileName;
                // The loop overwrites this value for each module, and the completion handler reads
                // whatever value is current when it runs.
                _PowerModuleNumber = i;

                //Begin with control table.
                _workingFilePath = string.Format(_eCmpFilePaths[(int)RatingTablePath.Control], i.ToString("00"));
                // This path mirrors where extraction placed the file: base folder, then control,
                // then the table name.
                _controlTableFileName = controlTableFilePath +
                                           "\\control\\" +
                                           ratingTableArchive.RatingTableFileName;
                // The target uses "/power/1{0}" with a two-digit module number, so module 3 goes
                // to "/power/103". The result only says whether the transfer started. Completion
                // arrives through the handler.
                var eCmpFileDownloadResult = TransferControlTable(_workingFilePath, _controlTableFileName);

                if (!eCmpFileDownloadResult)
                {
                    retVal = false;
                }
                else
                {
                    // Setting the flag tells the completion handler to follow this control table
                    // with a power table.
                    _ControlTableDownloaded = true;
                }

                if (!retVal && RatingTableDownloadFailed != null)
                {
                    RatingTableDownloadFailed(this, new EventArgs());
                    break;
                }
            }

            // False if any control transfer failed to start. Power transfers and
            // ArchiveTransferComplete happen later through the completion handler.
            return retVal;
        }

        private void _connection_FileTransferCompleted(object sender, EventArgs e)
        {
            // The completion args are forwarded with the same ProgrammingTime and FileType.
            var args = e as FileTransferCompletedArgs;
            if (RatingTableDownloaded != null)
            {
                RatingTableDownloaded(this,
                     new FileTransferCompletedArgs(args.ProgrammingTime, args.FileType));
            }

            // Both handlers are removed and the connection closed after every file. Each Transfer
            // method reconnects and subscribes again, so subscriptions do not pile up.
            _connection.FileTransferProgressChanged -= _connection_FileTransferProgressChanged;
            _connection.FileTransferCompleted -= _connection_FileTransferCompleted;
            _connection.Disconnect();



            //Power table was the last item downloaded.
            if (args.FileType == FileHeaderKey.POWER_TABLE)
            {
                if (ArchiveTransferComplete != null)
                {
                    ArchiveTransferComplete(this, new EventArgs());
                }
            }

            // A control completion starts the power table here. When the power table completes,
            // the flag is false, so no further transfer starts.
            if (_ControlTableDownloaded)
            {
                // "/power/0{0}" with the module number gives "/power/002" for module 2.
                _workingFilePath = string.Format(_eCmpFilePaths[(int)RatingTablePath.Power], _PowerModuleNumber.ToString("00"));
                _powerTableFileName = powerTableFilePath +
                                           "\\power\\" +
                                           _RatingTableFileName;
                var eCmpFileDownloadResult = TransferPowerTable(_workingFilePath, _powerTableFileName);

                if (!eCmpFileDownloadResult)
                {
                    if (RatingTableDownloadFailed != null)
                    {
                        RatingTableDownloadFailed(this, new EventArgs());
                    }
                }
                // The flag is cleared whether or not the power transfer started, so its own
                // completion does not start another one.
                _ControlTableDownloaded = false;
            }
        }

        private void _connection_FileTransferProgressChanged(object sender, EventArgs e)
        {
            // The connection's percentage is passed on in this class's own progress args type.
            var args = e as FileTransferProgressChangedEventArgs;

            if (FileTransferProgressChanged != null)
            {
                FileTransferProgressChanged(this,
                    new FileTransferProgressChangedArgs(args.ProgressPercentage));
            }
        }

        /// <summary>The TransferControlTable</summary>
        /// <param name="workingFilePath">The workingFilePath<see cref="string" /></param>
        /// <param name="controlTableFileName">The controlTableFileName<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool TransferControlTable(string workingFilePath, string controlTableFileName)
        {
            if (DownloadingControlTable != null)
            {
                DownloadingControlTable(this, new EventArgs());
            }


            // Handlers are attached only after a successful connect. FileType is set before
            // TransferFile, and the completion handler branches on the FileType in its args.
            if (_connection.DoConnect(_device, "0"))
            {
                _connection.FileTransferProgressChanged += _connection_FileTransferProgressChanged;
                _connection.FileTransferCompleted += _connection_FileTransferCompleted;

                _connection.FileType = FileHeaderKey.CONTROL_TABLE;
                return _connection.TransferFile(workingFilePath, controlTableFileName);
            }

            // A failed connect returns false with no handlers attached, and OpenArchive counts it
            // as a failure.
            return false;
        }

        /// <summary>The TransferPowerTable</summary>
        /// <param name="workingFilePath">The workingFilePath<see cref="string" /></param>
        /// <param name="powerTableFileName">The powerTableFileName<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool TransferPowerTable(string workingFilePath, string powerTableFileName)
        {
            if (DownloadingPowerTable != null)
            {
                DownloadingPowerTable(this, new EventArgs());
            }

            // The same sequence as TransferControlTable, with POWER_TABLE as the file type so that
            // its completion raises ArchiveTransferComplete.
            if (_connection.DoConnect(_device, "0"))
            {
                _connection.FileTransferProgressChanged += _connection_FileTransferProgressChanged;
                _connection.FileTransferCompleted += _connection_FileTransferCompleted;

                _connection.FileType = FileHeaderKey.POWER_TABLE;
                return _connection.TransferFile(workingFilePath, powerTableFileName);
            }

            return false;
        }

        /// <summary>The ConvertDriveVersionNumber</summary>
        /// <param name="version">The version<see cref="uint" /></param>
        /// <returns>The <see cref="Version" /></returns>
        private static Version ConvertDriveVersionNumber(uint version)
        {
            // The decimal digit pairs split into fields. For example, 1020304 gives patch 4, build
            // 3, minor 2 and major 1, so the result is 1.2.3.4.
            var patch = version % 100;
            version -= patch;
            var build = version % 10000 / 100;
            version -= build * 100;
            var minor = version % 1000000 / 10000;
            version -= minor * 10000;
            // Whatever remains above six digits becomes the major part. For example, 12000000
            // gives a major part of 12.
            return new Version((int)(version / 1000000), (int)minor, (int)build, (int)patch);
        }

        /// <summary>The IsZipFile</summary>
        /// <param name="fileName">The fileName<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        public static bool IsZipFile(string fileName)
        {
            // Uses DotNetZip's check, which Open relies on before it constructs a ZipFile.
            return Ionic.Zip.ZipFile.IsZipFile(fileName);
        }
        #endregion
    }
}
