/*
 * Lists the sign-off documents held in an option's slot folder, newest first, and opens or prints
 * whichever ones the user has selected. Initialisation finds the folder through the option's
 * safety manager and builds the list. When the folder exists, it also starts a watcher whose
 * create, delete and rename events rebuild the list and announce the change. Disposal detaches and
 * releases that watcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Documents
{
    /// <summary>
    /// Exported under this view key; the NonShared policy makes MEF build a fresh instance for
    /// every import, so each view owns its own watcher and document list.
    /// </summary>
    [ExportDriveView("Virgo.Views.Options.SafetyViews.DocumentExplorer")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class DocumentExplorerViewModel : MainViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set in InitialiseMain and may stay null; in that case Documents also stays null and no
        /// watcher is made.
        /// </summary>
        private SignoffFileManager _signoffFileManager;
        /// <summary>
        /// Created only when the slot folder exists at initialisation; null otherwise and after
        /// Dispose.
        /// </summary>
        private FileSystemWatcher _slotDirectoryWatcher;

        public DocumentExplorerViewModel()
        {
            OpenCommand = new DelegateCommand(Open, CanOpen);
            PrintCommand = new DelegateCommand(Print, CanPrint);
        }

        /// <summary>
        /// Replaced wholesale on each rescan rather than edited in place, so bindings see new
        /// contents only through the property-changed notice.
        /// </summary>
        public IEnumerable<SignoffDocument> Documents { get; private set; }

        public IEnumerable<object> SelectedItems { get; set; }

        public ICommand OpenCommand { get; private set; }

        public ICommand PrintCommand { get; private set; }

        public override void Dispose()
        {
            Logger.Debug("Disposing of Document Explorer");

            base.Dispose();

            // dispose of file system watcher
            if (_slotDirectoryWatcher != null)
            {
                // Events are switched off and handlers detached before disposing, so no rescan
                // runs on a view model that has been torn down.
                _slotDirectoryWatcher.EnableRaisingEvents = false;
                _slotDirectoryWatcher.Deleted -= OnWatcher_Updated;
                _slotDirectoryWatcher.Created -= OnWatcher_Updated;
                _slotDirectoryWatcher.Renamed -= OnWatcher_Updated;
                _slotDirectoryWatcher.Dispose();
                _slotDirectoryWatcher = null;
            }
        }

        protected override void InitialiseMain()
        {
            var safetyManager = (this.AssociatedObject as IOption).SafetyManager();
            this._signoffFileManager = safetyManager.SignoffFileManager;

            // Bail if we don't have a destination to put the signoff documents (a manager stopped for want of its
            // native library has no sign-off file manager): the view lists no documents.
            if (_signoffFileManager?.SlotDirectoryInfo == null)
            {
                Logger.Warn("Cannot discover sign-off documents because the folder for the option module could not be determined");
                return;
            }

            this.Documents = this.DiscoverSignoffDocuments();

            // A folder that does not exist yet gets no watcher, so documents that appear there
            // later are not picked up until the view is initialised again.
            if (_signoffFileManager.SlotDirectoryInfo.Exists)
            {
                _slotDirectoryWatcher = new FileSystemWatcher(_signoffFileManager.SlotDirectoryInfo.FullName);
                _slotDirectoryWatcher.Deleted += this.OnWatcher_Updated;
                _slotDirectoryWatcher.Created += this.OnWatcher_Updated;
                _slotDirectoryWatcher.Renamed += this.OnWatcher_Updated;

                // Changed is not subscribed, so editing an existing file in place does not trigger
                // a rescan.
                _slotDirectoryWatcher.EnableRaisingEvents = true;
            }
        }

        private SignoffDocument[] DiscoverSignoffDocuments()
        {
            Logger.Debug("Discovering sign-off documents");

            var discovered = new List<SignoffDocument>();

            try
            {
                var signoffFiles = _signoffFileManager.FindAllFileInfos();
                if (signoffFiles != null)
                {
                    foreach (FileInfo signoffDoc in signoffFiles)
                    {
                        var doc = new SignoffDocument(signoffDoc);
                        discovered.Add(doc);
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed; documents collected before the exception
                // are still returned, so the list may be partial rather than missing.
                Logger.Warn(ex, "Failed to discover sign-off documents");
            }

            // Newest first: a document created yesterday sorts above one from last week. A null or
            // failed lookup gives an empty array, never null.
            return discovered.OrderByDescending(d => d.CreatedDateTime).ToArray();
        }

        private void OnWatcher_Updated(object sender, FileSystemEventArgs e)
        {
            Logger.Debug("Rebuilding documents because of '{0}' event in slot folder", e.ChangeType);

            // Every create, delete or rename in the folder triggers a full rescan rather than an
            // incremental update.
            this.Documents = DiscoverSignoffDocuments();

            this.RaisePropertyChanged(() => this.Documents);
        }

        private bool CanOpen()
        {
            return SelectedItems != null && SelectedItems.Any(); // Allow the double-click to be intercepted if we have selected documents first.
        }

        private void Open()
        {
            if (SelectedItems == null) return;

            // Cast throws if any selected item is not a SignoffDocument; otherwise each selected
            // document is opened in turn.
            foreach (SignoffDocument document in SelectedItems.Cast<SignoffDocument>())
            {
                document.Open();
            }
        }

        private bool CanPrint()
        {
            // Same rule as CanOpen: printing needs at least one selected item.
            return SelectedItems != null && SelectedItems.Any();
        }

        private void Print()
        {
            if (SelectedItems == null) return;

            foreach (SignoffDocument document in SelectedItems.Cast<SignoffDocument>())
            {
                document.Print();
            }
        }
    }
}
