/*
 * Keeps a launcher's application list in step with .appdef definition files on disk. Main makes
 * sure the all-users database folder exists and watches it for .appdef changes. A burst of changes
 * restarts a one-shot 2-second timer, and when the timer fires a rescan runs on a new thread. The
 * scan reads every database folder, groups valid applications by Id and then by category, and
 * hands them to the controller's form along with the favourites read from XML. ScanStarted and
 * ScanCompleted are raised around that work.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using FenveZa.Launchpad.Common;
using FenveZa.Launchpad.Properties.Localization;

#endregion

namespace FenveZa.Launchpad
{
    internal static class Program
    {
        #region Private Fields

        /// <summary>
        /// Owns the LaunchpadForm that each scan pushes results into, so it must be assigned before
        /// the first scan reaches AddItems.
        /// </summary>
        private static SingleInstanceController _controller;
        /// <summary>
        /// Watches only the all-users database folder; changes in other scanned folders show up
        /// only when some scan runs.
        /// </summary>
        private static FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// One-shot debounce timer: a scan starts only after 2000 ms pass with no further watcher
        /// events.
        /// </summary>
        private static System.Timers.Timer _fileSystemWatcherChangeTimer;
        /// <summary>
        /// Holds the most recently started scan thread; each StartScan overwrites it.
        /// </summary>
        private static Thread _scanningThread;

        #endregion

        #region Public Events

        /// <summary>
        /// Both events are raised with null sender and null args, on the scanning thread rather
        /// than the UI thread.
        /// </summary>
        public static event EventHandler ScanCompleted;
        public static event EventHandler ScanStarted;

        #endregion

        #region Public Methods

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LoadFavourites();
            // The first element is the executable path, followed by any arguments.
            string[] args = Environment.GetCommandLineArgs();
            // The directory has to exist before the watcher's Path is set, because
            // FileSystemWatcher rejects a missing directory.
            if(!Directory.Exists(EnvironmentHelper.DatabaseFolderAllUsers))
            {
                Directory.CreateDirectory(EnvironmentHelper.DatabaseFolderAllUsers);
            }
            _fileSystemWatcher = new FileSystemWatcher
                                 {
                                     Path = EnvironmentHelper.DatabaseFolderAllUsers, 
                                     Filter = "*.appdef", 
                                     EnableRaisingEvents = true
                                 };
            _fileSystemWatcher.Changed += _fileSystemWatcher_Changed;
            _fileSystemWatcher.Created += _fileSystemWatcher_Created;
            _fileSystemWatcher.Deleted += _fileSystemWatcher_Deleted;
            _fileSystemWatcher.Renamed += _fileSystemWatcher_Renamed;
            _fileSystemWatcherChangeTimer = new System.Timers.Timer { AutoReset = false, Interval = 2000.0 };
            _fileSystemWatcherChangeTimer.Elapsed += _fileSystemWatcherChangeTimer_Tick;
            _controller = new SingleInstanceController();
            _controller.Run(args);
        }

        /// <summary>
        /// Serializes the id list as XML, the same format ScanForApplications reads back, replacing
        /// any existing file; any failure is reported only by a message box.
        /// </summary>
        public static void SaveFavourites(List<Guid> favourites)
        {
            try
            {
                if(!Directory.Exists(EnvironmentHelper.FavouritesFileFolder))
                {
                    Directory.CreateDirectory(EnvironmentHelper.FavouritesFileFolder);
                }
                var xmlWriter = new System.Xml.Serialization.XmlSerializer(typeof(List<Guid>));
                using(var fileWriter = new StreamWriter(EnvironmentHelper.FavouritesFile))
                {
                    xmlWriter.Serialize(fileWriter, favourites);
                }
            }
            catch(Exception)
            {
                MessageBox.Show("Unable to create favourites file. Please contact your technical support.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        public static void StartScan()
        {
            // Each call starts a fresh thread, so the caller returns at once while scanning, file
            // reads and AddItems run in the background.
            _scanningThread = new Thread(ScanForApplications);
            _scanningThread.Start();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The four watcher handlers ignore their event details, because any change leads to a full
        /// rescan.
        /// </summary>
        private static void _fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            BufferFileSystemChanges();
        }

        private static void _fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            BufferFileSystemChanges();
        }

        private static void _fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            BufferFileSystemChanges();
        }

        private static void _fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            BufferFileSystemChanges();
        }

        /// <summary>
        /// Fires on a thread-pool thread, since the timer has no synchronizing object.
        /// </summary>
        private static void _fileSystemWatcherChangeTimer_Tick(object sender, EventArgs e)
        {
            StartScan();
        }

        /// <summary>
        /// Restarts the countdown on every event. For example, events at 0 s, 1.5 s and 3 s give a
        /// single scan at about 5 s.
        /// </summary>
        private static void BufferFileSystemChanges()
        {
            if(_fileSystemWatcherChangeTimer.Enabled)
            {
                _fileSystemWatcherChangeTimer.Stop();
            }
            _fileSystemWatcherChangeTimer.Start();
        }

        private static void ScanForApplications()
        {
            if(ScanStarted != null)
            {
                ScanStarted(null, null);
            }
            var apps = new Dictionary<Guid, List<RegisteredApplication>>();
            RegisteredApplication app;
            foreach(string databaseFolder in EnvironmentHelper.DatabaseFolders)
            {
                // Creating missing folders keeps GetFiles from throwing for a folder that does not
                // exist yet.
                if(!Directory.Exists(databaseFolder))
                {
                    Directory.CreateDirectory(databaseFolder);
                }
                string[] databases = Directory.GetFiles(databaseFolder, "*.appdef");
                foreach(string databasePath in databases)
                {
                    // The checks short-circuit: Validate runs only on a loaded definition, and
                    // Exists only on a valid one.
                    if(RegisteredApplication.TryLoad(databasePath, out app) && app.Validate() && app.Exists())
                    {
                        // If the application was not found in the apps, add it:
                        if (!apps.ContainsKey(app.Id))
                        {
                            apps.Add(app.Id, new List<RegisteredApplication>());
                        }
                        apps[app.Id].Add(app);
                    }
                }
            }
            foreach(Guid id in apps.Keys)
            {
                // Parameters are swapped (b, a), so the sort is descending; versions 1.0 and 2.0
                // end up as [2.0, 1.0], making First the newest.
                apps[id].Sort(delegate(RegisteredApplication b, RegisteredApplication a) { return a.Version.CompareTo(b.Version); });
            }
            RegisteredApplication topApp;
            string category;
            // Categories come out ordered by the default string comparer of SortedDictionary.
            var items = new SortedDictionary<string, Dictionary<Guid, List<RegisteredApplication>>>();
            foreach(Guid id in apps.Keys)
            {
                // Each list holds at least one entry, since a list is created only when an app is
                // added, and the newest version decides the category.
                topApp = apps[id].First();
                category = topApp.GetLocaleCategory();
                if(!items.ContainsKey(category))
                {
                    items.Add(category, new Dictionary<Guid, List<RegisteredApplication>>());
                }
                items[category].Add(id, apps[id]);
            }

            try
            {
                List<Guid> favourites;
                if(File.Exists(EnvironmentHelper.FavouritesFile))
                {
                    try
                    {
                        var xmlReader = new System.Xml.Serialization.XmlSerializer(typeof (List<Guid>));
                        using (var fileReader = new StringReader(File.ReadAllText(EnvironmentHelper.FavouritesFile)))
                        {
                            // The whole file is read into memory first, then deserialized from a
                            // StringReader.
                            favourites = (List<Guid>)xmlReader.Deserialize(fileReader);
                        }
                    }
                    catch
                    {
                        // An unreadable favourites file is reported, then treated as empty so the
                        // scan still reaches the form.
                        MessageBox.Show(Strings.ErrorLoadingFavouritesListMessage, Strings.ErrorLoadingFavouritesListCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        favourites = new List<Guid>();
                    }
                }
                else
                {
                    favourites = new List<Guid>();
                }
                
                _controller.LaunchpadForm.AddItems(items, favourites);
                
            }
            finally
            {
                // Runs even when reading favourites or AddItems throws, but only for failures
                // inside this try block.
                if(ScanCompleted != null)
                {
                    ScanCompleted(null, null);
                }
            }
        }

        public static List<Guid> LoadFavourites()
        {
            return null;
        }

        #endregion
    }
}
