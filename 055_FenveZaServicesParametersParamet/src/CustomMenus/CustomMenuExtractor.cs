/*
 * Reads custom menu definitions from a connected device and its option devices, and returns them
 * as a parameter file. GetCustomMenus first asks the device for the customisation version of each
 * customisable menu. It reads the device database file over the connection only when at least one
 * version is nonzero. The read runs on a worker thread while the caller blocks on an
 * AutoResetEvent, which ReadDatabase or the FileTransferComplete handler sets once _databaseFile
 * holds the bytes or null. The bytes are then parsed into a parameter database, and a custom menu
 * file is built from it and stamped with the device's classifier, mode, region and model. The
 * connection and read result live in instance fields, so overlapping calls on one instance would
 * overwrite each other; the NonShared policy gives each import its own instance.
 */
namespace FenveZa.Services.Parameters.ParameterManager.CustomMenus
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.Devices.Parameters;
    using FenveZa.Slots;

    using NLog;

    [Export(typeof(ICustomMenuExtractor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class CustomMenuExtractor : ICustomMenuExtractor
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used only to build an empty parent file when an option device has custom menus but the
        /// main device has none.
        /// </summary>
        [Import]
        FenveZa.Services.Devices.Parameters.IParameterFileService _parFileService;

        /// <summary>
        /// Reset from the device passed to GetCustomMenus or GetMenuCustomisationData. Connection,
        /// CommsOperations and CommsFileOperations all derive from it, so they always refer to the
        /// most recently queried device.
        /// </summary>
        private ICommsValueProvider _commsValueProvider;
        IConnection Connection => _commsValueProvider as IConnection;
        private ICommsOperations CommsOperations => Connection?.Operations;
        private ICommsFileOperations CommsFileOperations => Connection?.FileOperations;

        /// <summary>
        /// Exists only for the duration of GetCustomMenus. The null checks in ReadDatabase and
        /// FileTransferComplete skip Set once it has been cleared.
        /// </summary>
        private System.Threading.AutoResetEvent _databaseReadCompleteEvent = null;
        /// <summary>
        /// Holds the bytes of the latest database read. Null means the read failed, timed out or
        /// returned no data.
        /// </summary>
        private byte[] _databaseFile = null;
        
        public IParameterFile GetCustomMenusFromDeviceAndOptions(IDevice device)
        {
            if (device == null) return null;

            // May be null when the main device has no customised menus; option devices can still
            // contribute menus below.
            IParameterFile parFile = GetCustomMenus(device);
            // Get custom menus for each connected option
            foreach (var childDevice in device.Slots.Where(slot => slot.Device != null).Select(slot => slot.Device))
            {
                // GetCustomMenus replaces _commsValueProvider with the option's provider, so each
                // option is read over its own connection.
                var parFile2 = GetCustomMenus(childDevice);
                if (parFile2 != null)
                {
                    // The parent file is created lazily. For example, if the main device returned
                    // null and the first option returns menus, an empty file classified from the
                    // main device is created here and reused for later options.
                    parFile = GetOrCreateParameterFile(parFile, device);
                    IFileSlotData slotData = parFile.AddOption(childDevice, false);
                    foreach (var menu in parFile2.Menus)
                    {
                        slotData.AddMenu(menu);
                    }
                }
            }
            // Null when neither the main device nor any option has customised menus.
            return parFile;
        }
        
        /// <summary>
        /// Read the device database and return its custom menus, if any menu has been customised.
        /// </summary>
        public IParameterFile GetCustomMenus(IDevice device)
        {
            if (device == null) return null;
            _commsValueProvider = device.ValueProvider as ICommsValueProvider;
            // A value provider that is not ICommsValueProvider has no connection to read from.
            if (_commsValueProvider == null) return null;

            if (Connection == null || CommsOperations == null || CommsFileOperations == null)
                return null;

            Logger.Trace("Getting custom menus from {0}", Connection.Settings.Address);

            // Check the version number to see if any menus have been customised
            var anyMenusDefined = AnyCustomMenusDefined(device);
            // Skips the whole file transfer when every version is zero or the device returned no
            // customisation data.
            if (!anyMenusDefined) return null;

            // Created before the thread starts so that an immediate failure in ReadDatabase has an
            // event to signal.
            _databaseReadCompleteEvent = new System.Threading.AutoResetEvent(false);
            //The ReadDatabase method must be called on a background thread to allow the blocking wait to happen on this thread
            System.Threading.Thread thread = new System.Threading.Thread(ReadDatabase) { Name = "CustomMenuExtractorThread" };
            // ReadDatabase either signals at once on failure or subscribes the completion handler
            // and returns; this thread then waits.
            thread.Start();

            // The wait is limited to one minute; on timeout the reader thread is aborted, the
            // completion handler detached and _databaseFile cleared, so no earlier read is
            // returned, now or by a later call.
            if (!_databaseReadCompleteEvent.WaitOne(1000 * 60))
            {
                thread.Abort();
                CommsFileOperations.FileTransferComplete -= FileTransferComplete;
                _databaseFile = null;
                Logger.Info("Timed out reading device database.");
            }
            // After disposal the field is nulled so that a late completion handler does not call
            // Set.
            _databaseReadCompleteEvent.Dispose();
            _databaseReadCompleteEvent = null;

            Logger.Trace("Completed getting custom menus. GotFile={0}", _databaseFile != null);

            // Parsing happens only when the handler stored bytes from a successful transfer.
            return _databaseFile != null ? ExtractCustomMenusFromDriveDatabase(device) : null;
        }

        /// <summary>
        /// Get the custom menu version numbers that are currently on the drive.
        /// </summary>
        public IEnumerable<MenuCustomisationData> GetMenuCustomisationData(IDevice device)
        {
            if (device != null)
            {
                _commsValueProvider = device.ValueProvider as ICommsValueProvider;

                // The type test also rejects a null provider, so CommsOperations is safe to use
                // below.
                if (_commsValueProvider is ICommsValueProvider && device.Menus != null)
                {
                    int[] customisableMenus = device.Menus.Where(menu => menu.IsCustomisable).Select(menu => menu.Number).ToArray();

                    if (customisableMenus.Length > 0)
                    {
                        MenuCustomisationData[] customisations;
                        // If the request fails or no menus are customisable, control falls through
                        // to the empty list.
                        if (CommsOperations.GetMenuCustomisationInfo(customisableMenus, out customisations))
                            return customisations;
                    }
                }
            }
            
            return new List<MenuCustomisationData>();
        }

        private bool AnyCustomMenusDefined(IDevice device)
        {
            // A version of zero means the menu is not customised. For example, versions {0, 0, 3}
            // give true and cause the database read.
            return GetMenuCustomisationData(device).Any(menuCustomisationData => menuCustomisationData.Version != 0);
        }

        private void ReadDatabase()
        {
            // True means the transfer was started, so the handler is attached to receive its
            // completion. False signals the waiting thread immediately with no file.
            var readFile = CommsFileOperations.ReadFileBytes(@"/dbase/main", FileReadWriteOptions.Default);
            if (readFile)
                CommsFileOperations.FileTransferComplete += FileTransferComplete;
            else
            {
                _databaseFile = null;
                if (_databaseReadCompleteEvent != null)
                    _databaseReadCompleteEvent.Set();
            }
        }

        private void FileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            // Detached first so the handler acts on a single completion per read.
            CommsFileOperations.FileTransferComplete -= FileTransferComplete;
            // Bytes are kept only when the transfer status, the file status and the data are all
            // good; any other outcome stores null.
            if (e.Status == FileTransferStatus.Success && e.FileStatus == FileStatus.Ok && e.ReadFileBytes != null)
                _databaseFile = e.ReadFileBytes;
            else
            {
                _databaseFile = null;
            }

            if (_databaseReadCompleteEvent != null)
                _databaseReadCompleteEvent.Set();
        }

        private IParameterFile ExtractCustomMenusFromDriveDatabase(IDevice device)
        {
            if (_databaseFile != null)
            {
                // If the bytes cannot be parsed into a database, null is returned as if no menus
                // existed.
                var database = ParameterManager.CreateParameterDatabase(_databaseFile);
                if (database != null)
                {
                    IParameterFile customMenus = database.CreateCustomMenuParameterFile();
                    AddClassifier(customMenus, device);
                    return customMenus;
                }
            }

            return null;
        }

        private IParameterFile GetOrCreateParameterFile(IParameterFile parameterFile, IDevice device)
        {
            if (parameterFile == null)
            {
                parameterFile = _parFileService.CreateEmptyParameterFile();
                parameterFile.Create();
                // Adds MenuParameterRelays to the file's existing serialisation options.
                parameterFile.ParameterSerialisationOptions |= ParameterSerialisationOptions.MenuParameterRelays;
                AddClassifier(parameterFile, device);
            }

            return parameterFile;
        }

        private void AddClassifier(IParameterFile parFile, IDevice device)
        {
            if (parFile != null)
            {
                // In the options case, the file carries the parent device's identity.
                parFile.Classifier = device.Classifier;
                parFile.Mode = device.Mode;
                parFile.Region = device.Region;
                parFile.Model = device.Model;
            }
        }
    }
}
