/*
 * Lists the sign-off documents found in an option module's slot folder, newest first, and lets the
 * view open or print the ones the user has selected. InitialiseMain gets the sign-off file manager
 * from the associated option's safety manager and builds the list once. If the folder exists, it
 * also starts a file watcher. Each create, delete or rename event from that watcher rebuilds the
 * whole list and raises a change for Documents. Open and Print act on SelectedItems, which the
 * view sets, and their commands are enabled only while that selection is non-empty. Dispose stops
 * and detaches the watcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.Utilities;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Documents
{
    /// <summary>
    /// The view is exported under this key and, being NonShared, a new instance is created for each
    /// import, so each instance has its own watcher and document list.
    /// </summary>
    [ExportDriveView("Virgo.Views.Options.SafetyViews.DocumentExplorer")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class DocumentExplorerViewModel : MainViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set in InitialiseMain; both discovery and the watcher handler read it, so InitialiseMain
        /// must run before either of them.
        /// </summary>
        private SignoffFileManager _signoffFileManager;
        private FileSystemWatcher _slotDirectoryWatcher;

        public DocumentExplorerViewModel()
            : base()
        {
            this.OpenCommand = new DelegateCommand(this.Open, this.CanOpen);
            this.PrintCommand = new DelegateCommand(this.Print, this.CanPrint);
        }

        /// <summary>
        /// Stays null if the slot folder could not be determined; otherwise it holds an array,
        /// which may be empty. The auto-property raises no change itself, which is why
        /// OnWatcher_Updated raises one after replacing the list.
        /// </summary>
        public IEnumerable<SignoffDocument> Documents { get; private set; }

        public IEnumerable<object> SelectedItems { get; set; }

        public ICommand OpenCommand { get; private set; }

        public ICommand PrintCommand { get; private set; }

        public override void Dispose()
        {
            Logger.Debug("Disposing of Document Explorer");
            base.Dispose();

            // Raising is turned off before the handlers are detached and the watcher is disposed;
            // clearing the field turns a second Dispose into a no-op for the watcher.
            if (_slotDirectoryWatcher != null)
            {
                _slotDirectoryWatcher.EnableRaisingEvents = false;
                _slotDirectoryWatcher.Deleted -= this.OnWatcher_Updated;
                _slotDirectoryWatcher.Created -= this.OnWatcher_Updated;
                _slotDirectoryWatcher.Renamed -= this.OnWatcher_Updated;
                _slotDirectoryWatcher.Dispose();
                _slotDirectoryWatcher = null;
            }
        }

        protected override void InitialiseMain()
        {
            var safetyManager = (this.AssociatedObject as FenveZa.Services.Devices.IOption).SafetyManager();
            _signoffFileManager = safetyManager.SignoffFileManager;

            // With no known folder, Documents stays null and no watcher is created.
            if (_signoffFileManager.SlotDirectoryInfo == null)
            {
                Logger.Warn("Cannot discover sign-off documents because the folder for the option module could not be determined");
                return;
            }

            this.Documents = this.DiscoverSignoffDocuments();

            // A folder that does not exist yet gets no watcher, so files that appear in it later
            // are not listed by this instance.
            if (_signoffFileManager.SlotDirectoryInfo.Exists)
            {
                _slotDirectoryWatcher = new FileSystemWatcher(_signoffFileManager.SlotDirectoryInfo.FullName);
                _slotDirectoryWatcher.Deleted += this.OnWatcher_Updated;
                _slotDirectoryWatcher.Created += this.OnWatcher_Updated;
                _slotDirectoryWatcher.Renamed += this.OnWatcher_Updated;
                _slotDirectoryWatcher.EnableRaisingEvents = true;
            }
        }

        private SignoffDocument[] DiscoverSignoffDocuments()
        {
            Logger.Debug("Discovering sign-off documents");

            // Any exception from the search or from building a document is logged, and the
            // documents collected so far are still returned; for example, if the third file
            // throws, the first two are listed.
            List<SignoffDocument> discoveredDocuments = new List<SignoffDocument>();

            try
            {
                FileInfo[] files = _signoffFileManager.FindAllFileInfos();
                if (files != null)
                {
                    foreach(var file in files)
                    {
                        SignoffDocument document = new SignoffDocument(file);
                        discoveredDocuments.Add(document);
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Warn(ex, "Failed to discover sign-off documents");
            }

            // Sorted newest first by CreatedDateTime; a null result from the search gives an empty
            // array.
            return discoveredDocuments.OrderByDescending(d => d.CreatedDateTime).ToArray();
        }

        private void OnWatcher_Updated(object sender, FileSystemEventArgs e)
        {
            Logger.Debug("Rebuilding documents because of '{0}' event in slot folder", e.ChangeType);
            this.Documents = this.DiscoverSignoffDocuments();
            this.RaisePropertyChanged (() => this.Documents);
        }

        private bool CanOpen()
        {
            return this.SelectedItems != null && this.SelectedItems.Any();
        }

        private void Open()
        {
            if (this.SelectedItems == null)
            {
                return;
            }

            // Cast throws if a selected item is not a SignoffDocument, and because it is lazy, the
            // items before that one have already been opened.
            foreach (SignoffDocument document in this.SelectedItems.Cast<SignoffDocument>())
            {
                document.Open();
            }
        }

        private bool CanPrint()
        {
            return this.SelectedItems != null && this.SelectedItems.Any();
        }

        private void Print()
        {
            if (this.SelectedItems == null)
            {
                return;
            }

            foreach (SignoffDocument document in this.SelectedItems.Cast<SignoffDocument>())
            {
                document.Print();
            }
        }
    }
}
