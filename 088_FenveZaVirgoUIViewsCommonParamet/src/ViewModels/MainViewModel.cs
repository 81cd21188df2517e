using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Common.DriveControls.Enums;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.ContextTab;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.VisualStructures;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewModels
{
    /// <summary>
    /// Main View Model for the Virgo.UI.Views.Common.ParameterListings view module.
    /// </summary>
    [FenveZa.Services.UI.Views.ExportDriveView("Virgo.UI.Views.Common.ParameterListings")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : DriveViewModelBase, FenveZa.ActivityShell.UI.Ribbon.IRibbonContextTabProvider, FenveZa.ActivityShell.Application.Objects.ISelectionProvider
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A context tab builder object used to either build a tab or use the cached tab
        /// if already available.
        /// </summary>
        [Import]
        private ContextTabBuilder _contextTabBuilder;

        /// <summary>
        /// An activity switcher service, used to determine if the current activity is virgo.
        /// </summary>
        [Import]
        private IActivitySwitcher _switcher;

        /// <summary>
        /// Workspace manager service used to close this view if associated file deleted.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private IWorkspaceManager _workspaceManager;

        /// <summary>
        /// Gets or sets the parameter file service.
        /// </summary>
        [Import(typeof(IParameterFileService))]
        private IParameterFileService _parFileService;

        /// <summary>
        /// The view model associated with this view object
        /// </summary>
        private ListingViewModel _viewModel;

        /// <summary>
        /// Name of the customer file currently loaded if in custom mode.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// Indicates if the current filter is based on a search
        /// </summary>
        private bool _textFilterActive;

        /// <summary>
        /// The current list of filters used when not doing a text search.
        /// </summary>
        private List<IParameterFilter> _previousFilters;

        /// <summary>
        /// Bool used to stop text change events from waking up.
        /// </summary>
        private bool _ignoreTextFilterChangeEvent;

        /// <summary>
        /// Force the filter change event from processing
        /// </summary>
        private bool _ignoreFilterChangeEvent;

        /// <summary>
        /// Result filter
        /// </summary>
        private SearchResultsVisualStructure _searchResultsFilter;

        /// <summary>
        /// The last time that the custom list was written.
        /// </summary>
        private DateTime _customListLastWrite;

        /// <summary>
        /// Watches for the current custom list being renamed or deleted
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher;

        /// <summary>
        /// Used to post asynchronous operations on the correct thread.
        /// </summary>
        private AsyncOperation _asyncOperation;

        /// <summary>
        /// Selected filter in the combo box.
        /// </summary>
        private object _selectedFilter;

        /// <summary>
        /// Indicates that the filter combo box should be enabled, used to prevent selection change
        /// when opened with a specific menu.
        /// </summary>
        private bool _canFilterChange;

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
            Logger.Debug("Constructor.");
        }

        /// <summary>
        /// Gets the file path of the custom list 
        /// </summary>
        public string CustomListPath { get; private set; }

        /// <summary>
        /// Gets the collection of available filters shown in the combo boxes
        /// </summary>
        public ObservableCollection<VisualStructure> FilterItems { get; private set; }

        /// <summary>
        /// Gets or sets the filter selected in the combo box
        /// </summary>
        public object SelectedFilter
        {
            get
            {
                return _selectedFilter;
            }

            set
            {
                // The field is stored before FilterItemSelected runs, so handlers inside it read
                // the new value. The property change is raised even when _ignoreFilterChangeEvent
                // stops the filter from being applied.
                _selectedFilter = value;
                FilterItemSelected(value);
                base.RaisePropertyChanged(() => SelectedFilter);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the filter combo box should be usable.
        /// Used to make it read only when opened with a menu context. 
        /// </summary>
        public bool CanFilterChange
        {
            get
            {
                return _canFilterChange;
            }

            set
            {
                _canFilterChange = value;
                base.RaisePropertyChanged(() => CanFilterChange);
            }
        }

        /// <summary>
        /// Gets or sets the current list of filters to apply, used when deciding if a
        /// parameter should be in the listing or not.
        /// </summary>
        protected List<IParameterFilter> CurrentFilters { get; set; }

        public event EventHandler ContentChanged;

        /// <summary>
        /// Gets the ribbon contextual tab
        /// </summary>
        public IRibbonContextTabCollection ContextTab
        {
            get
            {
                // The tab is built once, from the drive itself or from an option's parent drive.
                // If the associated object is neither, the builder stays uninitialised and is
                // tried again on the next read.
                if (!_contextTabBuilder.IsInitialised)
                {
                    IDrive drive = base.AssociatedObject as IDrive;
                    if (drive == null)
                    {
                        IOption option = base.AssociatedObject as IOption;
                        if (option != null)
                        {
                            drive = option.ParentDrive;
                        }
                    }
                    if (drive != null)
                    {
                        _contextTabBuilder.Initialise(ViewModel, drive, _switcher.CurrentActivityId);
                    }
                }
                return _contextTabBuilder.ContextTab;
            }
        }

        /// <summary>
        /// Gets the ViewModel for this view.
        /// </summary>
        public ListingViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    // Which listing is built depends on the view arguments, checked in order: a
                    // menu number, a menu object, then the all-parameters flag. With none of
                    // these, a custom list is shown.
                    int? menuNum = GetArgument<int?>(ParameterListingsViewIdentifiers.MenuNumber);
                    if (menuNum.HasValue)
                    {
                        FenveZa.Menus.IMenu menu = ViewDevice.Menu(menuNum.Value);
                        if (menu != null)
                        {
                            // A menu number that resolves to no menu falls through to the other
                            // arguments, and ends at the custom-list listing if no other argument
                            // applies.
                            _viewModel = new ListingViewModel(menu.Parameters, ListingsContext.EasyView, this.IsParameterFilteredMenu);
                            _viewModel.AllowMultiSelect = true;
                        }
                    }
                    if (_viewModel == null)
                    {
                        Menus.IMenu menuFilter = GetArgument<Menus.IMenu>(ParameterListingsViewIdentifiers.MenuFilter);
                        if (menuFilter != null)
                        {
                            _viewModel = new ListingViewModel(menuFilter.Parameters, ListingsContext.EasyView, this.IsParameterFilteredMenu);
                            _viewModel.AllowMultiSelect = true;
                        }
                        else if (GetArgument<bool>(ParameterListingsViewIdentifiers.AllDriveParameters))
                        {
                            _viewModel = new ListingViewModel(ViewDevice, ListingsContext.EasyView, this.IsParameterFilteredMenu);
                            _viewModel.AllowMultiSelect = true;
                        }
                        else
                        {
                            _viewModel = new ListingViewModel(ViewDevice, ListingsContext.CustomList, this.IsParameterFilteredMenu);
                            _viewModel.AllowMultiSelect = true;
                            // The notes handler is attached only when the view was opened with a
                            // custom list file, because the notes dialog loads CustomListPath.
                            if (GetCustomListFileObject() != null)
                            {
                                _viewModel.OnShowNotes += new EventHandler(OnViewModel_ShowNotes);
                            }
                        }
                    }
                    // These subscriptions are made only once, when the view model is created.
                    // UnhookEvents removes them and sets the field to null, so the next read
                    // builds and subscribes a new view model.
                    _viewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnViewModel_PropertyChanged);
                    _viewModel.CurrentChanged += new EventHandler(OnViewModel_CurrentChanged);
                    _viewModel.TextFilterChanged += new EventHandler(OnViewModel_TextFilterChanged);
                    _viewModel.ContextMenuOpening += new EventHandler<System.Windows.Controls.ContextMenuEventArgs>(OnViewModel_CustomMenuOpening);
                }
                return _viewModel;
            }
        }

        /// <summary>
        /// Called when the module is initialised
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();
            this.InitialiseInternal();
        }

        /// <summary>
        /// Gets the File object for the custom list that the view has been opened with, null if none.
        /// </summary>
        /// <returns></returns>
        private IFileObject GetCustomListFileObject()
        {
            // The custom list can be passed either as a file object or as a plain path. A path is
            // wrapped in a new drive filter file object.
            IFileObject fileObject = GetArgument<IFileObject>(ParameterListingsViewIdentifiers.CustomList);
            if (fileObject != null)
            {
                return fileObject;
            }
            string path = GetArgument<string>(ParameterListingsViewIdentifiers.CustomList);
            if (!string.IsNullOrEmpty(path))
            {
                return new FileObject(null, path, KnownFileTypes.DriveFilter);
            }
            return null;
        }

        /// <summary>
        /// Called when the combo box selection is changed
        /// This may be caused by an external action (e.g. OnModeChange) so it is locked off using
        /// <see cref="_ignoreFilterChangeEvent"/> which is acquired in all external changes.
        /// 
        /// This event will then either change the current filter or load a new list then change filter.
        /// </summary>
        /// <param name="selectedItem"></param>
        protected void FilterItemSelected(object selectedItem)
        {
            if (this._ignoreFilterChangeEvent)
            {
                return;
            }
            if (selectedItem is MenuFilterVisualStructure || selectedItem is SearchResultsVisualStructure || selectedItem is AllMenusVisualStructure)
            {
                SimpleParameterFilter filter = ((VisualStructure)selectedItem).DataObject as SimpleParameterFilter;
                if (filter != null && this.CanFilterBeApplied(filter))
                {
                    // Same re-entrancy guard as for custom lists: ApplyFilter ends in
                    // FilterChanged, which would otherwise reselect a combo box item.
                    _ignoreFilterChangeEvent = true;
                    ApplyFilter(filter);
                    _ignoreFilterChangeEvent = false;
                }
            }
            else if (selectedItem is IFileObject)
            {
                string filePath = (selectedItem as IFileObject).FilePath;
                _filePath = (selectedItem as IFileObject).FilePath;
                List<IParameterFilter> newFilters = new List<IParameterFilter>();
                var parameterFile = _parFileService.CreateEmptyParameterFile();
                // Loading runs again every time a file object is selected. OnViewActivated relies
                // on this, reselecting the file to reload it after its last write time changes.
                parameterFile.Load(filePath);
                if (parameterFile.Parameters != null)
                {
                    foreach (FenveZa.Parameters.IParameter parameter in parameterFile.Parameters)
                    {
                        // Parameters at the top level of the file get slot 0. Slot parameters
                        // below get their own slot number, so the same menu and parameter number
                        // in different slots stay separate filters.
                        SimpleParameterFilter filter = new SimpleParameterFilter(0, parameter.MenuNumber, parameter.Number);
                        filter.FilterText = System.IO.Path.GetFileName(parameterFile.FullPath);
                        newFilters.Add(filter);
                    }
                    foreach (var slot in parameterFile.Slots)
                    {
                        foreach (var parameter in slot.Parameters)
                        {
                            SimpleParameterFilter filter = new SimpleParameterFilter(slot.SlotNumber, parameter.MenuNumber, parameter.Number);
                            filter.FilterText = System.IO.Path.GetFileName(parameterFile.FullPath);
                            newFilters.Add(filter);
                        }
                    }
                }
                if (!newFilters.Any())
                {
                    // An empty or unreadable custom list would leave no filters, and a list with
                    // no filters shows everything. A filter on menu 9999 keeps the listing empty
                    // while the title still shows the file name.
                    var filter = new SimpleParameterFilter(9999);
                    filter.FilterText = System.IO.Path.GetFileName(parameterFile.FullPath);
                    newFilters.Add(filter);
                }
                // The guard stops FilterChanged, which ApplyFilters calls, from setting
                // SelectedFilter again and re-entering this method.
                _ignoreFilterChangeEvent = true;
                ApplyFilters(newFilters);
                _ignoreFilterChangeEvent = false;

                this._viewModel.TextFilterVisible = false;
            }
        }

        /// <summary>
        /// Filter or parameter can return false if it doesn't apply to the current product.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected bool CanFilterBeApplied(IParameterFilter filter)
        {
            // Only menu-level filters pass: MenuNumber -1 means every menu and ParameterNumber -1
            // means the whole menu. A filter on one parameter, or with MenuNumber below -1, is
            // rejected, and the combo box selection is then stored without any filter being
            // applied.
            return filter.MenuNumber >= -1 && filter.ParameterNumber == -1;
        }


        /// <summary>
        /// Gets the list of menus and add's them to the combo box.
        /// </summary>
        protected void SetupFilters()
        {
            FilterItems.Clear();
            FilterItems.Add(new AllMenusVisualStructure());
            foreach (FenveZa.Menus.IMenu item in ViewDevice.Menus)
            {
                MenuFilterVisualStructure structure = new MenuFilterVisualStructure(item);
                FilterItems.Add(structure);
            }
            SelectedFilter = FilterItems.FirstOrDefault();
        }

        /// <summary>
        /// We are open for the specific menu and custom lists etc
        /// </summary>
        /// <param name="assocaitedObject">Device</param>
        /// <param name="arguments">Current View arguments</param>
        /// <returns>True for matching</returns>
        public override bool IsOpenFor(object assocaitedObject, System.Collections.Generic.IDictionary<string, object> arguments)
        {
            if (!base.IsOpenFor(assocaitedObject, arguments))
            {
                return false;
            }
            // if we are given a filter test it
            IFileObject requestedCustomList = this.GetArgument<IFileObject>(ParameterListingsViewIdentifiers.CustomList);
            if (requestedCustomList != null)
            {
                IFileObject customListObject = base.GetArgument<IFileObject>(ParameterListingsViewIdentifiers.CustomList, arguments);
                if (customListObject != null)
                {
                    return requestedCustomList.FilePath == customListObject.FilePath;
                }
            }

            int? slotNumber = GetArgument<int?>(ParameterListingsViewIdentifiers.SlotNumber);
            if (slotNumber.HasValue)
            {
                int? requestedSlot = GetArgument<int?>(ParameterListingsViewIdentifiers.SlotNumber, arguments);
                if (requestedSlot.HasValue)
                {
                    if (slotNumber != requestedSlot)
                    {
                        return false;
                    }
                }
            }

            int? menuNo = GetArgument<int?>(ParameterListingsViewIdentifiers.MenuNumber);
            if (menuNo.HasValue)
            {
                int? requestedMenu = GetArgument<int?>(ParameterListingsViewIdentifiers.MenuNumber, arguments);
                if (requestedMenu.HasValue)
                {
                    return (menuNo == requestedMenu);
                }

            }

            IMenu menu = GetArgument<IMenu>(ParameterListingsViewIdentifiers.MenuFilter);
            if (menu != null)
            {
                IMenu requestedMenu = GetArgument<IMenu>(ParameterListingsViewIdentifiers.MenuFilter, arguments);
                if (requestedMenu != null)
                {
                    return (menu == requestedMenu);
                }
            }
            // A request that matches none of the identifying arguments does not reuse this view.
            return false;
        }

        /// <summary>
        /// Internal method used to initialise the view
        /// </summary>
        private void InitialiseInternal()
        {
            CurrentFilters = new List<IParameterFilter>();
            CanFilterChange = true;

            // Setup filters
            FilterItems = new ObservableCollection<VisualStructure>();
            SetupFilters();

            // check if we are currently on a specific menu? if we are then lock filters on
            int? menu = GetArgument<int?>(ParameterListingsViewIdentifiers.MenuNumber);
            if (menu.HasValue)
            {
                CanFilterChange = false;
                IMenu found = ViewDevice.Menu(menu.Value);

                SelectedFilter = new MenuFilterVisualStructure(found);
            }

            IMenu currentMenu = GetArgument<IMenu>(ParameterListingsViewIdentifiers.MenuFilter);
            if (currentMenu != null)
            {
                CanFilterChange = false;
                SelectedFilter = new MenuFilterVisualStructure(currentMenu);
            }

            IFileObject fileObject = GetCustomListFileObject();

            // check if we are currently on a specific custom list
            if (fileObject != null)
            {
                CanFilterChange = false;
                // Selecting the file object loads the list and applies its filters through
                // FilterItemSelected.
                SelectedFilter = fileObject;

                FileInfo file = new FileInfo(fileObject.FilePath);
                // If the selected file is a valid filename
                if (file.Exists)
                {
                    CustomListPath = file.FullName;
                    _customListLastWrite = file.LastWriteTime;
                    // The operation is created here, on the thread that initialises the view.
                    // Watcher events are raised on other threads and are posted back through it.
                    _asyncOperation = AsyncOperationManager.CreateOperation(null);
                    _fileSystemWatcher = new FileSystemWatcher();
                    this._fileSystemWatcher.Renamed += new RenamedEventHandler(OnFileSystemWatcher_Renamed);
                    this._fileSystemWatcher.Deleted += (new FileSystemEventHandler(OnFileSystemWatcher_Deleted));

                    // Start the file system watcher on the associated file.
                    this.WatchForFileChanged(file);
                }
            }
            UpdateTitle();
        }

        /// <summary>
        /// Called when the _currentFilter changes from an external source
        /// Find any object in the combo box that 'equals' the current filter
        /// otherwise search for a text filter and display the search results item.
        /// </summary>
        private void FilterChanged()
        {
            if (this._ignoreFilterChangeEvent)
            {
                return;
            }
            int found = 0;
            VisualStructure firstFound = null;
            List<VisualStructure> foundItems = new List<VisualStructure>();
            int cachedFilterCount = CurrentFilters.Count();
            foreach (FenveZa.Services.UI.Views.IParameterFilter filter in CurrentFilters)
            {
                foreach (VisualStructure item in this.FilterItems)
                {
                    if (item.DataObject.Equals(filter))
                    {
                        foundItems.Add(item);
                        found++;
                        if (firstFound == null)
                        {
                            firstFound = item;
                        }
                    }
                }
            }
            // if no filters have been found, then there is a text filter active, we need to show that this is the
            // current filter.
            if (found == 0 && cachedFilterCount == 1)
            {
                FenveZa.Services.UI.Views.IParameterFilter filter = CurrentFilters.First();
                if (!string.IsNullOrEmpty(filter.FilterText))
                {
                    if (_searchResultsFilter == null)
                    {
                        _searchResultsFilter = new SearchResultsVisualStructure();
                        FilterItems.Insert(0, _searchResultsFilter);
                    }
                    _searchResultsFilter.Text = SR.SearchResults + " (" + filter.FilterText + ")";
                    // The item's data is a wildcard filter that keeps the search text. Selecting
                    // it again goes through ApplyFilter's text branch and restores the search.
                    _searchResultsFilter.DataObject = new SimpleParameterFilter(-1, -1) { FilterText = filter.FilterText };
                    firstFound = _searchResultsFilter;
                    found = 1;
                }
            }
            if (found > 0)
            {
                // Selecting the matched item is only a display update. The guard keeps
                // FilterItemSelected from applying the filter a second time.
                _ignoreFilterChangeEvent = true;
                SelectedFilter = firstFound;
                _ignoreFilterChangeEvent = false;
            }
            UpdateTitle();
        }

        #region Events

        #region ViewModel Events

        /// <summary>
        /// Called when the filter text is changed or filter removed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModel_TextFilterChanged(object sender, System.EventArgs e)
        {
            if (_ignoreTextFilterChangeEvent)
            {
                return;
            }
            Logger.Debug("TextFilterChanged", _viewModel.FilterText);
            if (_viewModel.FilterText != "")
            {
                // If we don't have a text search filter turned on we must be using a menu filter
                if (!_textFilterActive)
                {
                    // If the filter is currently showing a menu, cache that filter so that it can be
                    // re-equipped when the filter text is taken away
                    _previousFilters = new List<IParameterFilter>(CurrentFilters);
                    _textFilterActive = true;
                    // The refresh runs before the text filter is set, because
                    // IsParameterFilteredMenu ignores menu filters while _textFilterActive is
                    // true.
                    ViewModel.Refresh(true);
                }

                // There will always be a text filter as we've checked this above.
                CurrentFilters.Clear();
                CurrentFilters.Add(new SimpleParameterFilter(-1, -1) { FilterText = _viewModel.FilterText });
            }
            else
            {
                // This assumes a search started earlier and saved the previous filters. If the
                // text is cleared before any search has run, _previousFilters is still unset and
                // CurrentFilters would become null.
                CurrentFilters = _previousFilters;
                _textFilterActive = false;
                ViewModel.Refresh(true);
            }
            FilterChanged();
        }

        /// <summary>
        /// Called when the current selection in the list changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModel_CurrentChanged(object sender, EventArgs e)
        {
            SetSelection(ViewModel.CurrentItem);
        }

        /// <summary>
        /// Called when any public property changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ViewModel");
        }

        /// <summary>
        /// Called when the context menu for the grid/listview is opening, build the menu for the current objects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModel_CustomMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            if (sender is System.Windows.Controls.DataGrid)
            {
                Virgo.UI.Views.Common.ParameterListings.Files.ListingToFileHelper.BuildContextMenu((sender as System.Windows.Controls.DataGrid).ContextMenu, this);
            }
            if (sender is System.Windows.Controls.ListView)
            {
                Virgo.UI.Views.Common.ParameterListings.Files.ListingToFileHelper.BuildContextMenu((sender as System.Windows.Controls.ListView).ContextMenu, this);
            }
        }

        /// <summary>
        /// Called when the custom list notes button is called
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewModel_ShowNotes(object sender, System.EventArgs e)
        {
            var notes = new Virgo.UI.Views.Common.ParameterListings.Views.NotesDialog(_parFileService.LoadParameterFile(CustomListPath, false, null));
            notes.Owner = System.Windows.Application.Current.MainWindow;
            notes.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Options view no longer exists, remove any events that cause it to keep monitoring like the mode changed event
        /// </summary>
        public override void OnViewClosed()
        {
            base.OnViewClosed();
            UnhookEvents();
        }

        /// <summary>
        /// Called when the repeater activates the view, check to see if the custom list we are using has been updated.
        /// </summary>
        public override void OnViewActivated()
        {
            // The check is deferred through the dispatcher so it runs after activation has
            // finished. Reselecting the list reloads it only when its last write time differs from
            // the one recorded.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
                () =>
                {
                    // is this a custom list?
                    IFileObject customList = this.GetArgument<IFileObject>(ParameterListingsViewIdentifiers.CustomList);
                    if (customList != null && _viewModel != null)
                    {
                        FileInfo file = new FileInfo(customList.FilePath);
                        // is the file tstill valid
                        if (file.Exists)
                        {
                            // has it been changed since we last loaded?
                            if (_customListLastWrite != file.LastWriteTime)
                            {
                                this.SelectedFilter = customList;
                                _customListLastWrite = file.LastWriteTime;
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// When a module change occurs check to see if we are currently viewing a module that has changed. If we are then
        /// reset and re-create the view.
        /// </summary>
        /// <param name="slotNumber"></param>
        public override void OnSlotModuleChange(int slotNumber)
        {
            base.OnSlotModuleChange(slotNumber);
            IDrive drive = ViewDevice as IDrive;
            if (drive != null)
            {
                IMenu currentMenu = this.ViewModel.ParentMenu;
                if (currentMenu != null)
                {
                    // Menus numbered from 15 up to 14 plus the coprocessor count are treated as
                    // belonging to expansion modules. For example, with 2 modules that is menus 15
                    // and 16. Only views of those menus are rebuilt.
                    int moduleCount = drive.Slots.Count(s => { return s.SlotType == Slots.SlotType.ExpansionCoprocessors; });
                    int currentMenuNumber = currentMenu.Number;
                    if (moduleCount > 0 && currentMenuNumber >= 15 && currentMenuNumber <= 14 + moduleCount)
                    {
                        // Unhooking disposes the view model and sets it to null. Raising ViewModel
                        // makes the binding read it again, which builds a new one before
                        // InitialiseInternal sets up the filters again.
                        UnhookEvents();
                        RaisePropertyChanged("ViewModel");
                        InitialiseInternal();
                    }
                }
            }
        }

        /// <summary>
        /// Remove all the events from the view model and the file system watcher.
        /// </summary>
        private void UnhookEvents()
        {
            // This reads the ViewModel property, so it builds a view model if none exists. The
            // block below then unhooks and disposes that one too.
            ViewDevice.ClearMonitoring(ViewModel);
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnViewModel_PropertyChanged);
                _viewModel.CurrentChanged -= new EventHandler(OnViewModel_CurrentChanged);
                _viewModel.TextFilterChanged -= new EventHandler(OnViewModel_TextFilterChanged);
                _viewModel.ContextMenuOpening -= new EventHandler<System.Windows.Controls.ContextMenuEventArgs>(OnViewModel_CustomMenuOpening);
                _viewModel.OnShowNotes -= new EventHandler(OnViewModel_ShowNotes);
                _viewModel.Dispose();
                _viewModel = null;
            }
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.Renamed -= new RenamedEventHandler(OnFileSystemWatcher_Renamed);
                _fileSystemWatcher.Deleted -= (new FileSystemEventHandler(OnFileSystemWatcher_Deleted));
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        #region File Changed

        /// <summary>
        /// This function needs to be called when the file is valid or the file is deleted
        /// so that the system always starts the watcher running.
        /// </summary>
        private void WatchForFileChanged(System.IO.FileInfo fileInfo)
        {
            // Events are switched off before Path and Filter change, so nothing fires for a
            // half-updated target.
            this._fileSystemWatcher.EnableRaisingEvents = false;
            if (fileInfo == null)
            {
                Logger.Warn("Unable to start file system watcher because file not specified");
                return;
            }

            Logger.Debug("Starting to watch for deletion of file: {0}", fileInfo.FullName);
            this._fileSystemWatcher.Path = fileInfo.DirectoryName;
            this._fileSystemWatcher.Filter = fileInfo.Name;
            this._fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The file has been deleted so the view must be closed.
        /// The close is done via the asynchronous post so that it occurs on the UI thread.
        /// <see cref="_asyncOperation"/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFileSystemWatcher_Deleted(object sender, System.IO.FileSystemEventArgs e)
        {
            Logger.Info("Closing listing because of the deletion of the file being viewed: {0}", e.FullPath);
            // The close is posted so the workspace manager is called on the thread that created
            // _asyncOperation, not on the watcher's thread.
            _asyncOperation.Post(o => { _workspaceManager.CloseView(this.UniqueId); }, null);
        }

        /// <summary>
        /// The description of the list must always be the file name (without the extension)
        /// so if the file has been renamed update the custom list description.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFileSystemWatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            _asyncOperation.Post(o =>
            {
                var file = new FileInfo(e.FullPath);

                this.CustomListPath = file.FullName;
                // The file may already be gone by the time this runs. Then the default time is
                // stored, so the next activation sees a different write time if the file comes
                // back.
                this._customListLastWrite = file.Exists ? file.LastWriteTime : default(DateTime);

                this._filePath = file.FullName;
                if (Arguments != null)
                {
                    // The arguments are updated so that IsOpenFor and OnViewActivated refer to the
                    // new path.
                    Arguments[ParameterListingsViewIdentifiers.CustomList] = new FileObject(null, file.FullName, KnownFileTypes.DriveFilter);
                }
                this.UpdateTitle();
                // The watcher filter holds a file name, so after a rename it must be pointed at
                // the new name to keep seeing later renames and deletions.
                this.WatchForFileChanged(file);

            }, null);
        }
        #endregion

        #endregion


        #region Selection


        /// <summary>
        /// Clears all the selections in the DataGrid
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Gets the current selection in the list, this is not the highlighted item but the
        /// Selected item (via check box)
        /// </summary>
        public object CurrentSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets all the current selections, this is not the highlighted item but the
        /// Selected item (via check box)
        /// </summary>
        public object[] CurrentSelections
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the number of current selections.
        /// </summary>
        public int SelectionCount => CurrentSelections?.Length ?? 0;

        /// <summary>
        /// Called when the selection changes to any items in the list.
        /// </summary>
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Called before the selection changes to any items in the list, can be cancelled
        /// </summary>
        public event SelectionChangingHandler SelectionChanging;

        /// <summary>
        /// Sets the current selection and calls the relevant events
        /// </summary>
        /// <param name="selection">Item</param>
        private void SetSelection(object selection)
        {
            CurrentSelection = selection;

            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedArgs(this));
            }
        }

        #endregion



        public void ApplyFilter(IParameterFilter filter)
        {
            ViewModel.SelectedMenu = null;
            Logger.Debug("ApplyFilter Start");
            // Three cases follow: a menu filter without text, a pure text search (wildcard menu
            // and parameter), and anything else, which clears every filter.
            if (filter.MenuNumber >= -1 && filter.ParameterNumber == -1 && string.IsNullOrEmpty(filter.FilterText))
            {
                ClearTextFilter();
                CurrentFilters.Clear();
                CurrentFilters.Add(filter);
            }
            else if (filter.MenuNumber == -1 && filter.ParameterNumber == -1 && !string.IsNullOrEmpty(filter.FilterText))
            {
                // Only the text is set here. The view model's TextFilterChanged event then
                // rebuilds CurrentFilters through OnViewModel_TextFilterChanged.
                _viewModel.SetFilterText(filter.FilterText);
            }
            else
            {
                CurrentFilters.Clear();
            }
            this.FilterChanged();
            ViewModel.Refresh(true);
            Logger.Debug("ApplyFilter Finished");
        }

        /// <summary>
        /// Clears the search text and ends the text filter. Clearing the text raises TextFilterChanged; without the
        /// guard, that handler would restore _previousFilters over the filters being applied.
        /// </summary>
        private void ClearTextFilter()
        {
            _ignoreTextFilterChangeEvent = true;
            _viewModel.ClearFilterText();
            _textFilterActive = false;
            _ignoreTextFilterChangeEvent = false;
        }

        public void ApplyFilters(IEnumerable<FenveZa.Services.UI.Views.IParameterFilter> filters)
        {
            Logger.Debug("ApplyFilters");
            CurrentFilters.Clear();
            foreach (IParameterFilter filter in filters)
            {
                // Filter on specific line
                if (filter.MenuNumber >= 0 && filter.ParameterNumber == -1)
                {
                    CurrentFilters.Add(filter);
                }
                // filter on specific search
                else if (filter.FilterText != "")
                {
                    CurrentFilters.Add(filter);
                }
                // SelectedMenu ends up holding the text of the last filter in the sequence. For a
                // custom list this is the file name.
                _viewModel.SelectedMenu = filter.FilterText;
            }
            if (_viewModel != null)
            {
                ClearTextFilter();
            }
            FilterChanged();
            ViewModel.Refresh(true);
        }

        /// <summary>
        /// Called when the mode is changed, if not on a menu remove any added columns
        /// and force a refresh.
        /// </summary>
        /// <param name="newMode"></param>
        public override void OnModeChange(FenveZa.Parameters.IEnum newMode)
        {
            base.OnModeChange(newMode);
            // Added value columns are removed on every mode change. A view opened with a menu then
            // gets the menu's parameters again and returns early, without the refresh at the end.
            ViewModel.RemoveAllAddedValueColumns();
            int? menu = GetArgument<int?>(ParameterListingsViewIdentifiers.MenuNumber);
            if (menu.HasValue)
            {
                FenveZa.Menus.IMenu found = ViewDevice.Menu(menu.Value);
                if (found != null)
                {
                    ViewModel.Parameters = found.Parameters;
                    SelectedFilter = new MenuFilterVisualStructure(found);
                    this.UpdateTitle();
                    return;
                }
            }
            Menus.IMenu currentMenu = GetArgument<Menus.IMenu>(ParameterListingsViewIdentifiers.MenuFilter);
            if (currentMenu != null)
            {
                ViewModel.Parameters = currentMenu.Parameters;
                SelectedFilter = new MenuFilterVisualStructure(currentMenu);
                this.UpdateTitle();
                return;
            }
            this.UpdateTitle();
            ViewModel.Refresh(true);
        }


        /// <summary>
        /// Added for speed, checks if a parameter fits the current filters
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsParameterFilteredMenu(object value)
        {
            bool isCurrentlyFiltered = false;
            DynamicParameterViewModel parameter = value as DynamicParameterViewModel;
            if (parameter == null)
            {
                return false;
            }
            // When there are no filters, or the parameter is already excluded, or a text search is
            // running, the flag set earlier is kept as it is. The filters below can only narrow
            // the list, never add a parameter back.
            if ((CurrentFilters.Count == 0 || !parameter.CurrentlyFiltered) || _textFilterActive)
            {
                isCurrentlyFiltered = parameter.CurrentlyFiltered;
            }
            else if (parameter.CurrentlyFiltered)
            {
                for (int i = 0; i < CurrentFilters.Count; i++)
                {
                    var filter = CurrentFilters[i];
                    // A value of -1 in slot, menu or parameter is a wildcard. For example, a
                    // filter of (0, 3, -1) passes every parameter of menu 3 in slot 0.
                    if (filter.SlotNumber == -1 || filter.SlotNumber == parameter.SlotNumber)
                    {
                        if (filter.MenuNumber == -1 || filter.MenuNumber == parameter.MenuNumber)
                        {
                            if (filter.ParameterNumber == -1 || filter.ParameterNumber == parameter.ParameterNumber)
                            {
                                isCurrentlyFiltered = true;
                                break;
                            }
                        }
                    }
                }
            }
            // The result is written back to the parameter, so the next call starts from this
            // value. A parameter that has been filtered out stays out until CurrentlyFiltered is
            // reset somewhere else.
            parameter.CurrentlyFiltered = isCurrentlyFiltered;
            return isCurrentlyFiltered;
        }

        /// <summary>
        /// Set the title for the view, depending on the filters selected.
        /// </summary>
        private void UpdateTitle()
        {
            VisualStructure selectedFilter = SelectedFilter as VisualStructure;
            if (selectedFilter != null)
            {
                this.Title = selectedFilter.Text;
                return;
            }
            // This runs only when no combo box item is selected, which is the case for a custom
            // list. The title is the file name after the last backslash, without its extension.
            // For example, "C:\\lists\\Speed.par" gives "Speed".
            if (ViewModel.IsCustom && _filePath != null)
            {
                string text = this._filePath.Substring(this._filePath.LastIndexOf('\\') + 1);
                int index = text.LastIndexOf('.');
                this.Title = index != -1 ? text.Substring(0, index) : text;
                return;
            }
            this.Title = this.ViewInfo.Text;
        }
    }
}
