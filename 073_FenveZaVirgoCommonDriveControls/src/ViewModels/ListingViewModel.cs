/*
 * Builds and maintains the data behind a WPF parameter grid: each visible IParameter is wrapped in
 * a DynamicParameterViewModel row, the rows sit in an ObservableCollection, and the view binds to
 * that collection's default ICollectionView. Parameters come either from an IParameters source or
 * from a plain enumeration; in the Custom context a device source is flattened together with the
 * devices in its slots. CreateParameterViewModels or Rebuild turns that list into rows. Changes
 * from the source, its collection, the drive's slots and each row lead to Rebuild or Refresh,
 * which re-run the text filter, the difference filter and any caller predicates over the view.
 * Extra value columns can be attached by key to compare parameter sets, and each listing context
 * keeps its own view style in user settings.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using FenveZa.ActivityShell.Application.Settings;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.Slots;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.UICommon.WPFUserControls;
using FenveZa.Virgo.Common.DriveControls.Converters;
using FenveZa.Virgo.Common.DriveControls.Enums;
using FenveZa.Virgo.Common.DriveControls.ParameterListings;
using FenveZa.Virgo.Common.DriveControls.Strings;

#endregion

namespace FenveZa.Virgo.Common.DriveControls.ViewModels
{
    /// <summary>
    /// The parameter listing view model.
    /// </summary>
    public class ListingViewModel : ViewModelBase
    {
        #region Fields 

        /// <summary>
        /// Name that OnUploadAllParameters looks up in the shared ICommandManager each time it
        /// runs; this class holds no reference to the command itself.
        /// </summary>
        private const string UploadAllParametersCommandName = "UploadValuesToProjectDriveCommand";
        private static DataGridContextHelper _dc = new DataGridContextHelper();

        /// <summary>
        /// Resolved from the IoC container when the instance is created, exposed through
        /// ColumnManager, and set to null by Dispose.
        /// </summary>
        private ParameterListingColumnManager _parameterListingColumnManager { get; set; }
            = IoC.GetInstance<ParameterListingColumnManager>();

        /// <summary>
        /// User settings store, read and written under _viewStyleKey so that each listing context
        /// keeps its own view style.
        /// </summary>
        private ISettings _userSettings
        {
            get;
        } = IoC.GetInstance<ISettings>("UserSettings");

        /// <summary>
        /// True only for the Listing context; GetParentMenu uses it to take the first parameter's
        /// menu as the menu of the whole listing.
        /// </summary>
        private readonly bool _hasOneMenuOnly;
        /// <summary>
        /// Quiet period used both by typed filter text and by Refresh(false) before the view is
        /// refreshed.
        /// </summary>
        private readonly TimeSpan _searchDelay = TimeSpan.FromMilliseconds(250);
        /// <summary>
        /// Pending deferred refresh; ApplyTextFilterDeferred disposes it and sets it back to null
        /// once it has run.
        /// </summary>
        private DeferredAction _deferredAction;
        /// <summary>
        /// Set only when the listing was given an IParameters source; it is null when the listing
        /// is fed a plain enumeration.
        /// </summary>
        private IParameters _parameters;
        /// <summary>
        /// Parameters that rows are built from; for an IParameters source it is filled from that
        /// source, or from the flattened drive and slot devices in the Custom context.
        /// </summary>
        private IEnumerable<IParameter> _parameterList;
        /// <summary>
        /// Default view over _observableParameters; it is replaced whenever
        /// CreateParameterViewModels builds a new collection.
        /// </summary>
        private ICollectionView _allParametersView;
        private ObservableCollection<DynamicParameterViewModel> _observableParameters;
        private string _filterText = string.Empty;
        /// <summary>
        /// Caller predicates appended to the view's Filter after the built-in text and difference
        /// filters; may be null.
        /// </summary>
        private Predicate<object>[] _filterPredicates;
        /// <summary>
        /// Keys of added value columns; it stays null until DynamicProperties is read, so
        /// DifferenceOnlyFilter can see that no column was ever added.
        /// </summary>
        private List<string> _dynamicProperties = null;
        private bool _textFilterVisibile = true;
        /// <summary>
        /// Parameters behind the grid's selected rows, kept in step by OnViewSelectionChanged and
        /// cleared whenever the source changes or rows are rebuilt.
        /// </summary>
        private List<IParameter> _currentSelections = new List<IParameter>();
        private bool _allowMultiSelect;
        private string _valueColumnName;
        private bool _highlightValueDifferences = true;
        private bool _highlightDifferenceFromDefault = true;
        private bool _showValuesColumn = true;
        /// <summary>
        /// Records what kind of source fed the listing, so Rebuild knows whether to re-read the
        /// list from _parameters.
        /// </summary>
        private ParameterSourceEnum _parametersource;
        private bool _headersVisible = true;
        private ListingsContext _context;
        private ViewStyles _viewStyle;
        /// <summary>
        /// Chosen per context by ReadUserViewStyleSettings; WriteUserViewStyleSettings writes under
        /// the same key.
        /// </summary>
        private string _viewStyleKey = "";
        private IMenu _parentMenu;
        /// <summary>
        /// Header descriptions of added value columns, indexed by the key given to AddValuesColumn.
        /// </summary>
        private DynamicDataGridColumnHeaderInfoCollection _columnHeaderInfos = new DynamicDataGridColumnHeaderInfoCollection();
        private ICommand _uploadAllParametersCommand;
        /// <summary>
        /// Used by GetTargetCaption to find a pointer parameter's target, so that the target's
        /// caption can be searched as well.
        /// </summary>
        private ParameterToPointerParameterTargetConverter _parameterToPointerParameterTargetConverter = new ParameterToPointerParameterTargetConverter();
        /// <summary>
        /// Offline device watched for menu customisation changes; IsMenuDefinitionDifferent sets it
        /// when it first finds a difference, and it is cleared on going offline or on Dispose.
        /// </summary>
        private IDevice _offlineDevice = null;
        #endregion Fields

        #region Events

        /// <summary>
        /// A public delegate field rather than an event; RaiseContextMenuOpening invokes it with
        /// the view's sender and arguments.
        /// </summary>
        public EventHandler<ContextMenuEventArgs> ContextMenuOpening;
        public event EventHandler OnShowNotes;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingViewModel"/> class.
        /// </summary>
        /// <param name="context"></param>
        private ListingViewModel(ListingsContext context) 
        {
            // Reads the context from the argument because _context is only assigned two lines
            // later; the stored style goes into _viewStyle without being written back.
            ReadUserViewStyleSettings(context);
            // The Listing context shows the parameters of a single menu, which is what
            // GetParentMenu and the menu-dependent properties rely on.
            _hasOneMenuOnly = context == ListingsContext.Listing;
            _context = context;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingViewModel"/> class.
        /// </summary>
        /// <param name="parameterList">
        /// The parameters with which the ListingViewModel will be populated.
        /// </param>
        /// <param name="context">The context.</param>
        /// <param name="filterPredicates">The filter predicates.</param>
        public ListingViewModel(IEnumerable<IParameter> parameterList, ListingsContext context, params Predicate<object>[] filterPredicates)
            : this(context)
        {
            // Rows are not built here; the first read of AllParametersView builds them lazily from
            // _parameterList.
            Editing = false;
            IsCustom = context == ListingsContext.Custom;
            _parameterList = parameterList;
            _parametersource = ParameterSourceEnum.IParameterEnumeration;
            _valueColumnName = SR.ValueColumnHeading;
            _filterPredicates = filterPredicates;
            // With _parameters null, only an ObservableCollection passed as the list gets hooked;
            // slot and parameter-set events do not apply.
            HookParameterSourceEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingViewModel"/> class.
        /// </summary>
        /// <param name="parameters">
        /// The parameters with which the ListingViewModel will be populated.
        /// </param>
        /// <param name="context">The context.</param>
        public ListingViewModel(IParameters parameters, ListingsContext context)
            : this(parameters, context, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingViewModel"/> class.
        /// </summary>
        /// <param name="parameters"> The parameters with which the ListingViewModel will be populated. </param>
        /// <param name="context">The context.</param>
        /// <param name="filterPredicates"> The filter predicates. </param>
        public ListingViewModel(IParameters parameters, ListingsContext context, params Predicate<object>[] filterPredicates)
            : this(context)
        {
            Editing = false;
            IsCustom = context == ListingsContext.Custom;
            _parameters = parameters;
            _valueColumnName = SR.ValueColumnHeading;
            _parametersource = ParameterSourceEnum.IParameters;
            // The two-argument IParameters constructor passes null here, and
            // CreateParameterViewModels checks for null before adding predicates.
            _filterPredicates = filterPredicates;
            // The list and rows are built before hooking, so the hooks see the final
            // _parameterList, including any ObservableCollection it holds.
            RebuildParameterList();
            HookParameterSourceEvents();
        }

        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Sets the IParameter object to be displayed on the view
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get
            {
                return _parameterList;

            }
            set
            {
                // Assigning the same reference does nothing; any other value drops the IParameters
                // source, so a later Rebuild keeps this list instead of re-reading a source.
                if (_parameterList != value)
                {
                    // Unhooking has to run while the old _parameters and _parameterList are still
                    // set, because it finds the subscriptions through those fields.
                    UnhookParameterSourceEvents();
                    _parameters = null;
                    _parameterList = value;
                    // Selections and the current item refer to the old rows, which are about to be
                    // disposed.
                    _currentSelections.Clear();
                    CurrentItem = null;
                    CreateParameterViewModels();
                    _parametersource = ParameterSourceEnum.IParameterEnumeration;
                    RaisePropertyChanged(nameof(AllParametersView));

                    // IsMenuDefinitionDifferent depends on ParentMenu, which
                    // CreateParameterViewModels has just recomputed from the new list.
                    RaisePropertyChanged(nameof(IsMenuDefinitionDifferent));
                }
            }
        }

        /// <summary>
        /// Sets the IParameter object to be displayed on the view
        /// </summary>
        public IParameters ParameterSource
        {
            get
            {
                return _parameters;

            }
            set
            {
                // Unlike Parameters, this setter runs even for the same reference, so every row is
                // released and rebuilt.
                UnhookParameterSourceEvents();
                _parameterList = null;
                _currentSelections.Clear();
                CurrentItem = null;
                // A null source empties the listing: the rows are rebuilt from a null list and no
                // events are hooked.
                if (value == null)
                {
                    _parameters = null;
                    _parameterList = null;
                }
                else
                {
                    _parameters = value;
                    // Takes the source's own list directly, without the Custom-context flattening
                    // that RebuildParameterList applies.
                    _parameterList = _parameters.Parameters;
                    // Hooked after both fields are assigned, so the source and its list are
                    // subscribed as a pair and can later be unhooked as one.
                    HookParameterSourceEvents();
                }
                CreateParameterViewModels();
                _parametersource = ParameterSourceEnum.IParameters;
                RaisePropertyChanged(nameof(AllParametersView));
            }
        }

        /// <summary>
        /// Whether the filter box is display on the UI.
        /// </summary>
        public bool TextFilterVisible
        {
            get
            {
                return _textFilterVisibile;
            }
            set
            {
                _textFilterVisibile = value;
                // Hiding or showing the filter box resets the text through the deferred path, so
                // the view refreshes after _searchDelay.
                FilterText = "";
                RaisePropertyChanged("TextFilterVisible");
            }
        }

        /// <summary>
        /// The text used for filtering the records being viewed.
        /// </summary>
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                // Goes through the deferred path, so typing refreshes the view only after
                // _searchDelay. No PropertyChanged is raised here, unlike SetFilterText and
                // ClearFilterText.
                ApplyTextFilter(value, false);
            }
        }

        /// <summary>
        /// Whether differences between a values parameter's value and its default will be
        /// highlighted.
        /// </summary>
        public bool HighlightDifferencesFromDefault
        {
            get
            {
                return _highlightDifferenceFromDefault;
            }
            set
            {
                _highlightDifferenceFromDefault = value;
                RaisePropertyChanged("HighlightDifferencesFromDefault");
            }
        }

        /// <summary>
        /// Whether differences between values parameters will be highlighted.
        /// </summary>
        public bool HighlightValueDifferences
        {
            get
            {
                return _highlightValueDifferences;
            }
            set
            {
                _highlightValueDifferences = value;
                RaisePropertyChanged("HighlightValueDifferences");
            }
        }
         
        /// <summary>
        /// Whether the Value column is displayed in the UI.
        /// </summary>
        public bool ShowValuesColumn
        {
            get
            {
                return _showValuesColumn;
            }
            set
            {
                _showValuesColumn = value;
                RaisePropertyChanged("ShowValuesColumn");
            }
        }

        /// <summary>
        /// The text to be used in the column header displaying parameter values.
        /// </summary>
        public string ValueColumnName
        {
            get
            {
                return _valueColumnName;
            }
            set
            {
                _valueColumnName = value;
                RaisePropertyChanged("ValueColumnName");
            }
        }

        /// <summary>
        /// The view used for displaying parameter listings.
        /// </summary>
        public ICollectionView AllParametersView
        {
            get
            {
                if (_allParametersView == null)
                {
                    // Built on first read; for the enumeration constructor this is where the rows
                    // first appear.
                    CreateParameterViewModels();
                }
                return _allParametersView;
            }
        }

        public ParameterListingColumnManager ColumnManager
        {
            get { return _parameterListingColumnManager; }
        }

        /// <summary>
        /// Whether the column headers are visible.
        /// </summary>
        public bool HeadersVisible
        {
            get
            {
                return _headersVisible;

            }
            set
            {
                _headersVisible = value;
                RaisePropertyChanged("HeadersVisible");
            }
        }

        /// <summary>
        /// Gets or sets SelectedMenu
        /// </summary>
        public string SelectedMenu { get; set; }

        /// <summary>
        /// ParentMenu property of an IParameter
        /// </summary>
        public IMenu ParentMenu
        {
            get { return _parentMenu; }
            // The setter also raises IsMenuKeypadCaptionVisible, because that value is derived
            // from this menu.
            private set
            {
                _parentMenu = value;
                RaisePropertyChanged(() => ParentMenu);
                RaisePropertyChanged(() => IsMenuKeypadCaptionVisible);
            }
        }

        /// <summary>
        /// Decides whether the menu's keypad caption is shown, based on the parent menu's "Keypad"
        /// property.
        /// </summary>
        public bool IsMenuKeypadCaptionVisible
        {
            get
            {
                if (ParentMenu == null)
                {
                    return false;
                }
                // The property must be an IStringProperty; any other kind, or a missing property,
                // hides the caption.
                var keypadProperty = ParentMenu.Property("Keypad") as IStringProperty;
                if (keypadProperty == null)
                {
                    return false;
                }
                // Hidden only when the base value is empty and cannot be overridden. An empty base
                // value that can be overridden still shows the caption, as does any non-empty
                // value.
                if (string.IsNullOrEmpty(keypadProperty.BaseValue) && !keypadProperty.Overridable)
                {
                    return false;
                }
                return true;
            }
        }

        public event EventHandler CurrentChanged;
        public event EventHandler SelectionChanged;
        public event EventHandler TextFilterChanged;

        public ICommand UploadAllParametersCommand
        {
            get
            {
                // Created on the first read and reused afterwards; it runs OnUploadAllParameters.
                return _uploadAllParametersCommand ?? (_uploadAllParametersCommand = new DelegateCommand(this.OnUploadAllParameters));
            }
        }

        public List<string> DynamicProperties
        {
            get
            {
                // Reading this property creates the list. DifferenceOnlyFilter and
                // RemoveAllAddedValueColumns read _dynamicProperties instead, so that checking
                // does not create it.
                return _dynamicProperties ?? (_dynamicProperties = new List<string>());
            }
        }

        /// <summary>
        /// Set from the view's current row in OnCurrentChanged, and cleared whenever the source
        /// changes or rows are rebuilt.
        /// </summary>
        public IParameter CurrentItem { get; set; }

        public bool Editing { get; set; }

        public bool IsCustom { get; set; }

        public IEnumerable<DynamicDataGridColumnHeaderInfo> ColumnHeaderInfos { get { return _columnHeaderInfos; } }

        public bool IsReadOnly { get; set; }

        public bool AllowMultiSelect
        {
            get
            {
                return _allowMultiSelect;
            }
            set
            {
                if (_allowMultiSelect != value)
                {
                    _allowMultiSelect = value;
                    RaisePropertyChanged(() => AllowMultiSelect);
                }
            }
        }

        public IEnumerable<IParameter> SelectedItems
        {
            get
            {
                // Returns the same list object that OnViewSelectionChanged keeps updating.
                return _currentSelections;
            }
        }

        /// <summary>
        /// The style in which the view is display. Full, simple or compact
        /// </summary>
        public ViewStyles ViewStyle
        {
            get
            {
                return _viewStyle;
            }
            set
            {
                // Only a real change is persisted, so setting the same style again writes nothing
                // to settings.
                if (_viewStyle != value)
                {
                    _viewStyle = value;
                    // Saved under the context's key before listeners are told about the change.
                    WriteUserViewStyleSettings();
                    RaisePropertyChanged("ViewStyle");
                }
            }
        }

        public bool IsCompare
        {
            get
            {
                return _context == ListingsContext.Compare;
            }
        }

        /// <summary>
        /// Compares the parent menu with the menu of the same number in the offline copy of the
        /// drive; as a side effect it starts watching that offline device.
        /// </summary>
        public bool IsMenuDefinitionDifferent
        {
            get
            {
                // Only a customisable menu can differ from its offline definition.
                if (_parentMenu == null || !_parentMenu.IsCustomisable)
                {
                    return false;
                }
                // The menu's owner must be an IDevice that is online; any other owner or state
                // counts as no difference.
                IDevice project = _parentMenu.Owner as IDevice;
                if (project == null || project.OnlineState != OnlineState.Online)
                {
                    return false;
                }
                // For an online drive this is its OfflineDrive counterpart, found through
                // GetOfflineDrive.
                IDrive offlineDrive = GetOfflineDrive();
                if (offlineDrive == null)
                {
                    return false;
                }
                IDevice device = null;
                IMenu offlineMenu = null;
                // An option is matched to the device in the same slot number on the offline drive,
                // and a drive to the offline drive itself; the menu with the same number is then
                // looked up there. Example: an option in slot 2 showing menu 18 is compared with
                // menu 18 of the device in offline slot 2.
                if (project is IOption)
                {
                    IOption option = (IOption)project;
                    if (offlineDrive.Slot(option.SlotNumber) != null && offlineDrive.Slot(option.SlotNumber).Device != null)
                    {
                        device = offlineDrive.Slot(option.SlotNumber).Device;
                        offlineMenu = device.Menu(_parentMenu.Number);
                    }
                }
                else if (project is IDrive)
                {
                    device = offlineDrive;
                    offlineMenu = offlineDrive.Menu(_parentMenu.Number);
                }
                // A difference needs an offline menu that exists, is customisable and has a
                // different CRC.
                bool menuDefChanged = offlineMenu != null && offlineMenu.IsCustomisable && !(offlineMenu.CRC == _parentMenu.CRC);
                // Subscribes only while no offline device is held, so later reads return the
                // comparison without subscribing again.
                if (menuDefChanged && _offlineDevice == null)
                {
                    _offlineDevice = device;
                    // On a "CustomMenus" change, OfflineDevicePropertyChanged re-raises this
                    // property; OnOnlineStateChanged removes both subscriptions once the project
                    // leaves the Online state.
                    _offlineDevice.PropertyChanged += OfflineDevicePropertyChanged;
                    project.OnlineStateChanged += OnOnlineStateChanged;
                }
                return menuDefChanged;
            }
        }


        #endregion Public Properties

        #region Events and Events Handlers
        /// <summary>
        /// Any change a row reports re-runs all filters at once, so the row can appear or disappear
        /// as its value changes.
        /// </summary>
        private void OnDynamicParameterChanged(object sender, EventArgs e)
        {
            //8927-020: View doesn't update when making changes to parameter in Drive Editor view.
            Refresh(true);
        }

        private void OnSlot_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A device plugged into or taken out of a slot changes pointer target captions and, in
            // the Custom context, the flattened parameter list.
            if (e.PropertyName.Equals("Device"))
            {
                foreach (var param in _observableParameters)
                {
                    param.RefreshTargetCaptions();
                }
                RebuildParameterList();
            }
        }

        private void OnParameterListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Each added parameter leads to a full Rebuild through OnParameterAdded, so
                    // adding three items at once rebuilds three times.
                    foreach (var parameter in e.NewItems.OfType<IParameter>())
                    {
                        OnParameterAdded(sender, new ParameterAddedArgs(parameter));
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Removals are handled row by row, without a rebuild.
                    foreach (var parameter in e.OldItems.OfType<IParameter>())
                    {
                        OnParameterRemoved(sender, new ParameterRemovedArgs(parameter));
                    }
                    break;
                // Replace, Move and Reset rebuild every row.
                default:
                    Rebuild();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds everything instead of inserting one row, so visibility and source re-reading
        /// follow Rebuild's rules; nothing happens before rows first exist.
        /// </summary>
        private void OnParameterAdded(object sender, ParameterAddedArgs parameterAddedArgs)
        {
            if (_observableParameters == null)
            {
                return;
            }
            Rebuild();
        }

        private void OnParameterRemoved(object sender, ParameterRemovedArgs parameterRemovedArgs)
        {
            if (_observableParameters == null)
            {
                return;
            }
            // Matched by menu number and parameter number rather than by reference, and only the
            // first match is removed. Example: removing parameter 3.05 drops the row showing menu
            // 3, parameter 5.
            var removedParameterViewModel = _observableParameters.FirstOrDefault(p => p.Parameter.MenuNumber == parameterRemovedArgs.Parameter.MenuNumber &&
                    p.Parameter.Number == parameterRemovedArgs.Parameter.Number);
            if (removedParameterViewModel != null)
            {
                _observableParameters.Remove(removedParameterViewModel);
                // The row is disposed only after it has left the collection.
                removedParameterViewModel.Dispose();
            }
        }
        #endregion Events and Events Handlers

        #region Methods

        #region Utility Methods
        private void RebuildParameterList()
        {
            // With no IParameters source, as with the enumeration constructor, this does nothing.
            if (_parameters != null)
            {
                // In the Custom context a device's own parameters are listed together with those
                // of every device in its slots.
                if (_context == ListingsContext.Custom && _parameters is IDevice)
                {
                    var drive = _parameters as IDevice;
                    _parameterList = CreateDriveAndOptionParameters(drive);
                }
                else
                {
                    _parameterList = _parameters.Parameters;
                }
                CreateParameterViewModels();
                RaisePropertyChanged("AllParametersView");
            }
        }

        private static IEnumerable<IParameter> CreateDriveAndOptionParameters(IDevice drive)
        {
            // The drive's parameters come first, then each occupied slot's device parameters in
            // drive.Slots order; empty slots are skipped. Example: a drive with 40 parameters
            // whose slots hold one 10-parameter option and one empty slot yields 50. The view's
            // sort then reorders them.
            var parameterList = drive.Parameters.ToList();
            foreach (var slot in drive.Slots)
            {
                if (slot.Device != null)
                {
                    var parameters = slot.Device.Parameters;
                    parameterList.AddRange(parameters);
                }
            }
            return parameterList;
        }

        private void ReadUserViewStyleSettings(ListingsContext context)
        {

            // Each listing context keeps its own stored style; any context not listed shares the
            // Listing key.
            switch (context)
            {
                case ListingsContext.Listing:
                    _viewStyleKey = "app.views.parameterlistings.listing.viewstyle";
                    break;
                case ListingsContext.Custom:
                    _viewStyleKey = "app.views.parameterlistings.custom.viewstyle";
                    break;
                case ListingsContext.Editor:
                    _viewStyleKey = "app.views.parameterlistings.editor.viewstyle";
                    break;
                case ListingsContext.Compare:
                    _viewStyleKey = "app.views.parameterlistings.compare.viewstyle";
                    break;
                case ListingsContext.Tool:
                    _viewStyleKey = "app.views.parameterlistings.tool.viewstyle";
                    break;
                default:
                    _viewStyleKey = "app.views.parameterlistings.listing.viewstyle";
                    break;
            }

            // Falls back to 0 when nothing is stored, and the integer is cast to ViewStyles.
            _viewStyle = (ViewStyles)_userSettings.ReadInt(_viewStyleKey, 0);
        }

        private void WriteUserViewStyleSettings()
        {
            // A key the store does not yet know is registered with the current style; a known key
            // is overwritten.
            if (_userSettings.GetSetting(_viewStyleKey) == null)
            {
                // create an application setting
                _userSettings.RegisterSetting(new SettingValue(_viewStyleKey, (int)_viewStyle));
            }
            else
            {
                // update the setting
                _userSettings.Write(_viewStyleKey, ((int)_viewStyle));
            }
        }

        /// <summary>
        /// Unhooks and disposes every row. The collection itself is left as it is.
        /// </summary>
        private void ReleaseParameterViewModels()
        {
            // DynamicParameterChanged is detached before disposing, so old rows can no longer
            // trigger refreshes of this listing.
            if (_observableParameters != null)
            {
                foreach (DynamicParameterViewModel parameterViewModel in _observableParameters)
                {
                    parameterViewModel.DynamicParameterChanged -= this.OnDynamicParameterChanged;
                    parameterViewModel.Dispose();
                }
            }
        }

        private void CreateParameterViewModels()
        {
            // Commits an edit in progress on the current view before its rows are released and the
            // view replaced.
            EnsureNotEditingItem();
            // Recomputed before rows are built; only the Listing context gets a menu, taken from
            // the first parameter.
            this.ParentMenu = GetParentMenu();
            ReleaseParameterViewModels();
            if (_parameterList == null)
            {
                // With no list, an existing collection is swapped for an empty one with a fresh
                // view.
                if (_observableParameters != null)
                {
                    _observableParameters = new ObservableCollection<DynamicParameterViewModel>();
                    _allParametersView = CollectionViewSource.GetDefaultView(_observableParameters);
                }
                return;
            }
            List<DynamicParameterViewModel> parametersViewModels = new List<DynamicParameterViewModel>();
            foreach (IParameter parameter in _parameterList)
            {
                // Hidden parameters get no row, so neither the filters nor the value columns ever
                // see them.
                if (parameter.Visible)
                {
                    DynamicParameterViewModel parameterViewModel = new DynamicParameterViewModel(parameter);
                    parameterViewModel.DynamicParameterChanged += this.OnDynamicParameterChanged;
                    parametersViewModels.Add(parameterViewModel);
                }
            }
            _observableParameters = new ObservableCollection<DynamicParameterViewModel>(parametersViewModels);
            _allParametersView = CollectionViewSource.GetDefaultView(_observableParameters);
            // CurrentChangedEventManager keeps a weak subscription, so the view does not keep this
            // instance alive.
            CurrentChangedEventManager.AddHandler(_allParametersView, OnCurrentChanged);
            // Rows are ordered by slot, then menu, then parameter number, so the parameters of
            // slot devices in a flattened list are grouped by slot.
            _allParametersView.SortDescriptions.Add(new SortDescription("SlotNumber", ListSortDirection.Ascending));
            _allParametersView.SortDescriptions.Add(new SortDescription("MenuNumber", ListSortDirection.Ascending));
            _allParametersView.SortDescriptions.Add(new SortDescription("ParameterNumber", ListSortDirection.Ascending));
            // The text filter is set first; the difference filter and then each caller predicate
            // are appended to the same Filter delegate.
            _allParametersView.Filter = this.ParameterTextFilter;
            _allParametersView.Filter += this.DifferenceOnlyFilter;
            if (_filterPredicates != null)
            {
                foreach (Predicate<object> predicate in _filterPredicates)
                {
                    _allParametersView.Filter += predicate;
                }
            }
        }

        private void EnsureNotEditingItem()
        {
            if (_allParametersView == null)
            {
                return;
            }
            var listView = _allParametersView as ListCollectionView;
            if (listView != null && listView.IsEditingItem)
            {
                listView.CommitEdit();
            }
        }

        private bool ParameterTextFilter(System.Object value)
        {
            DynamicParameterViewModel currentParameter = value as DynamicParameterViewModel;
            bool includeParameter = true;
            if (currentParameter == null)
            {
                // Items in the view are DynamicParameterViewModel rows; any other object throws.
                throw new ArgumentNullException("value");
            }
            // Empty filter text keeps every row.
            if (!String.IsNullOrEmpty(FilterText))
            {
                // Terms are -"phrase", "phrase", -word or word, tried in that order at each
                // position. Example: speed -"motor map" gives the include term "speed" and the
                // exclude term "motor map", so a row is kept only if it contains "speed" and not
                // "motor map". A hyphen inside a word starts an exclude term: a-b gives include
                // "a" and exclude "b".
                var matches = Regex.Matches(FilterText, @"(-""[^""]+""|""[^""]+""|-\w+|\w+)");
                for (int i = 0; i < matches.Count; i++)
                {
                    string searchTerm = matches[i].Value;
                    bool excludeTerm = searchTerm.StartsWith("-");
                    if (excludeTerm)
                    {
                        searchTerm = searchTerm.TrimStart('-');
                    }
                    // Quotes around phrase terms are removed before matching.
                    searchTerm = searchTerm.Trim('"');
                    if (!excludeTerm)
                    {
                        includeParameter = includeParameter && ParameterContainsSearchTerm(currentParameter, searchTerm);
                    }
                    else
                    {
                        includeParameter = includeParameter && !ParameterContainsSearchTerm(currentParameter, searchTerm);
                    }
                    // The running result is stored on the row after each term, and the loop stops
                    // at the first term that rejects the row.
                    currentParameter.CurrentlyFiltered = includeParameter;
                    if (!includeParameter)
                    {
                        break;
                    }
                }
            }
            return includeParameter;
        }

        private bool ParameterContainsSearchTerm(DynamicParameterViewModel currentParameter, string searchTerm)
        {
            // Searches the caption, every category, the identifier and, when the parameter points
            // at a target, that target's caption, using a case-insensitive substring match in the
            // invariant culture.
            var targetCaption = GetTargetCaption(currentParameter);
            return
                currentParameter.Parameter.Caption.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                currentParameter.Categories.Any(category => category.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) >= 0) ||
                currentParameter.Parameter.Identifier.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                (!String.IsNullOrEmpty(targetCaption) &&
                (targetCaption.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) >= 0));
        }

        private string GetTargetCaption(DynamicParameterViewModel currentParameter)
        {
            // The converter gets the parameter in a one-element value array; any result other than
            // a PointerParameterTarget means there is no target caption.
            var target = _parameterToPointerParameterTargetConverter.Convert(
                new object[] { currentParameter.Parameter }, null, null, CultureInfo.InvariantCulture) as PointerParameterTarget;
            if (target == null)
            {
                return null;
            }
            return target.Caption;
        }

        private bool DifferenceOnlyFilter(Object value)
        {
            var item = value as DynamicParameterViewModel;
            if (item == null)
            {
                return false;
            }

            // With no added value columns every row passes; once any column exists, only rows
            // whose values differ pass.
            if (_dynamicProperties == null || _dynamicProperties.Count == 0)
            {
                return true;
            }

            return item.AreValuesDifferent;
        }

        /// <summary>
        /// Returns true only when the text actually changed, and SetFilterText and ClearFilterText
        /// use that to decide whether to raise FilterText; the same text does nothing.
        /// </summary>
        private bool ApplyTextFilter(string filter, bool immediate)
        {
            if (_filterText != filter)
            {
                _filterText = filter;
                // The deferred path schedules ApplyTextFilterDeferred on _deferredAction with
                // _searchDelay; the immediate path runs it now.
                if (!immediate)
                {
                    if (_deferredAction == null)
                    {
                        _deferredAction = DeferredAction.Create(ApplyTextFilterDeferred);
                    }
                    _deferredAction.Defer(_searchDelay);
                }
                else
                {
                    ApplyTextFilterDeferred();
                }

                return true;
            }

            return false;
        }

        private void ApplyTextFilterDeferred()
        {
            RefreshView();
            // Disposed and cleared after the refresh, so the next typed change creates a new
            // deferred action; listeners then get TextFilterChanged.
            if (_deferredAction != null)
            {
                _deferredAction.Dispose();
                _deferredAction = null;
            }
            if (TextFilterChanged != null)
            {
                TextFilterChanged(this, EventArgs.Empty);
            }
        }

        private void RefreshView()
        {
            // In the Custom context with a device source, the flattened list is rebuilt first
            // because slot contents may have changed; this also replaces every row.
            if (_context == ListingsContext.Custom && _parameters is IDevice)
            {
                _parameterList = null;
                RebuildParameterList();
            }
            // Reading through the property builds the view if it does not exist yet.
            AllParametersView.Refresh();
            // Every row's CurrentlyFiltered flag is reset to true after the view has been
            // filtered.
            ClearFilters();
        }

        /// <summary>
        /// Subscribes to up to three change sources: parameter add and remove on a modifiable set,
        /// CollectionChanged on an observable list, and PropertyChanged on each slot of the owning
        /// drive.
        /// </summary>
        private void HookParameterSourceEvents()
        {
            var modifiableParameterSet = _parameters as IModifiableParameterSet;
            if (modifiableParameterSet != null)
            {
                modifiableParameterSet.ParameterAdded += OnParameterAdded;
                modifiableParameterSet.ParameterRemoved += OnParameterRemoved;
            }

            var observableCollection = _parameterList as ObservableCollection<IParameter>;
            if (observableCollection != null)
            {
                // Uses the WPF weak event manager, so the list does not keep this instance alive.
                System.Windows.WeakEventManager<ObservableCollection<IParameter>, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.AddHandler(
                    observableCollection, "CollectionChanged", OnParameterListCollectionChanged);
            }

            // Slot device changes are watched on the drive that owns the source; when there is
            // none, the hooking ends here.
            var drive = GetParentDrive(_parameters);
            if (drive == null)
            {
                return;
            }

            foreach (var slot in drive.Slots)
            {
                slot.PropertyChanged += OnSlot_PropertyChanged;
            }
        }

        /// <summary>
        /// Works from the current fields, so it must run before they are replaced; replacing them
        /// first leaves the old subscriptions attached.
        /// </summary>
        private void UnhookParameterSourceEvents()
        {
            var modifiableParameterSet = _parameters as IModifiableParameterSet;
            if (modifiableParameterSet != null)
            {
                modifiableParameterSet.ParameterAdded -= OnParameterAdded;
                modifiableParameterSet.ParameterRemoved -= OnParameterRemoved;
            }

            var observableCollection = _parameterList as ObservableCollection<IParameter>;
            if (observableCollection != null)
            {
                System.Windows.WeakEventManager<ObservableCollection<IParameter>, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.RemoveHandler(
                    observableCollection, "CollectionChanged", OnParameterListCollectionChanged);
            }

            var drive = GetParentDrive(_parameters);
            if (drive == null)
            {
                return;
            }

            foreach (var slot in drive.Slots)
            {
                slot.PropertyChanged -= OnSlot_PropertyChanged;
            }
        }

        private IDrive GetParentDrive(IParameters parameters)
        {
            // In the Custom context only a drive source has slots to watch; an option source there
            // gives null.
            if (_context == ListingsContext.Custom)
            {
                return parameters as IDrive;
            }
            // Outside Custom, an option leads to its parent drive, and a drive source gives null.
            var option = parameters as IOption;
            if (option != null)
            {
                return option.ParentDrive;
            }
            return null;
        }

        private IMenu GetParentMenu()
        {
            // Only the Listing context has a parent menu; elsewhere this returns null, which makes
            // IsMenuDefinitionDifferent false and hides the keypad caption.
            if (_hasOneMenuOnly && this.Parameters != null)
            {
                var parameter = this.Parameters.FirstOrDefault();
                if (parameter != null)
                {
                    return parameter.ParentMenu;
                }
            }
            return null;
        }

        private IDrive GetDrive()
        {
            if (_parentMenu == null)
            {
                return null;
            }
            IDrive drive;
            // A menu owned by an option resolves to the option's parent drive; an owner that is
            // neither an option nor a drive gives null.
            if (_parentMenu.Owner is IOption)
            {
                drive = ((IOption)_parentMenu.Owner).ParentDrive;
            }
            else
            {
                drive = _parentMenu.Owner as IDrive;
            }
            return drive;
        }

        private IDrive GetOfflineDrive()
        {
            var drive = GetDrive();
            // A missing or offline drive is returned as it is; an online drive gives its
            // OfflineDrive.
            if (drive == null || drive.OnlineState != OnlineState.Online)
            {
                return drive;
            }
            return drive.OfflineDrive;
        }
        #endregion Utility Methods

        #region RelayCommand Actions
        private void OfflineDevicePropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only a "CustomMenus" change can alter the offline menu definition, so only that
            // change re-raises IsMenuDefinitionDifferent.
            if (propertyChangedEventArgs.PropertyName == "CustomMenus")
            {
                RaisePropertyChanged(() => this.IsMenuDefinitionDifferent);
            }
        }

        void OnOnlineStateChanged(object sender, OnlineState state)
        {
            // Only a move away from Online undoes the subscriptions made by
            // IsMenuDefinitionDifferent; the next read subscribes again if it finds a difference.
            if (state != OnlineState.Online && _offlineDevice != null)
            {
                _offlineDevice.PropertyChanged -= OfflineDevicePropertyChanged;
                _offlineDevice = null;
                IDevice project = sender as IDevice;
                if (project != null)
                {
                    project.OnlineStateChanged -= OnOnlineStateChanged;
                }
            }
        }

        private void OnUploadAllParameters()
        {
            // Needs a drive from the parent menu, so a listing without a parent menu does nothing.
            IDrive drive = GetDrive();
            if (drive == null)
                return;
            // Looked up on each execution; if no command with that name is registered, nothing
            // happens.
            var uploadAllParametersCommand = IoC.GetInstance<ICommandManager>().GetCommandByName(UploadAllParametersCommandName);
            if (uploadAllParametersCommand != null)
            {
                uploadAllParametersCommand.Execute(new CommandContext(this, drive));
            }
        }

        #endregion RelayCommand Actions

        #region Methods for modifying display
        /// <summary>
        /// Add a parameter value column to the view.
        /// </summary>
        /// <param name="parameters">The object with the parameter values.</param>
        /// <param name="key"> A key used to identify the custom property.</param>
        /// <param name="columnHeading">The column's heading.</param>
        /// <param name="columnTooltip">The column's tooltip.</param>
        /// <param name="isEditable">Whether the column is editable.</param>
        /// <param name="blankIfNoDefaultValue">if set to <c>true</c> the dtaGridColumn will be blank if clicked and the parameter has no default.
        /// If set to <c>false</c> then the default behaviour occurs. If clicked the column will display the Drives default value.</param>
        public void AddValuesColumn(IParameters parameters, string key, string columnHeading, string columnTooltip, bool isEditable, bool blankIfNoDefaultValue = false)
        {
            // Passes the source's own list, without any flattening.
            AddValuesColumn(parameters.Parameters, key, columnHeading, columnTooltip, isEditable, blankIfNoDefaultValue);
        }

        /// <summary>
        /// Add a parameter value column to the view.
        /// </summary>
        /// <param name="parameters">The object with the parameter values.</param>
        /// <param name="key"> A key used to identify the custom property.</param>
        /// <param name="columnHeading">The column's heading.</param>
        /// <param name="columnTooltip">The column's tooltip.</param>
        /// <param name="isEditable">Whether the column is editable.</param>
        /// <param name="blankIfNoDefaultValue">if set to <c>true</c> the dtaGridColumn will be blank if clicked and the parameter has no default.
        /// If set to <c>false</c> then the default behaviour occurs. If clicked the column will display the Drives default value.</param>
        public void AddValuesColumn(IEnumerable<IParameter> parameters, string key, string columnHeading, string columnTooltip, bool isEditable, bool blankIfNoDefaultValue = false)
        {
            // Rows are built first so that the values have rows to attach to.
            if (_observableParameters == null)
            {
                CreateParameterViewModels();
            }

            // Replaces any header already stored under this key.
            _columnHeaderInfos[key] = new DynamicDataGridColumnHeaderInfo(key, columnHeading, columnTooltip, isEditable);
            _columnHeaderInfos[key].BlankValueIfParameterHasNoDefault = blankIfNoDefaultValue;

            foreach (DynamicParameterViewModel parameterRecord in _observableParameters)
            {
                // A row takes the first value parameter with the same menu number, parameter
                // number and name; rows without a match get no value under this key.
                var parameter = parameters.FirstOrDefault(c => c.MenuNumber == parameterRecord.MenuNumber && c.Number == parameterRecord.ParameterNumber && c.Name == parameterRecord.Parameter.Name);
                if (parameter != null)
                {
                    parameterRecord[key] = parameter;
                }
            }

            // Once a key is listed, DifferenceOnlyFilter passes only rows whose values differ.
            DynamicProperties.Add(key);

            foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
            {
                // Only rows whose IsViewed is set recompute AreValuesDifferent.
                if (transformedRecord.IsViewed)
                {
                    transformedRecord.CheckAreValuesDifferent();
                }
            }

            // Listeners of AllParametersView are told to re-read it, picking up the new column
            // values.
            RaisePropertyChanged("AllParametersView");
        }

        /// <summary>
        /// Removes a value column from the view.
        /// </summary>
        /// <param name="key">The key of the column(Values) that need to be removed</param>
        public void RemoveValuesColumn(string key)
        {
            // The key's value is removed from every row before the key leaves DynamicProperties.
            foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
            {
                transformedRecord.RemoveProperty(key);
            }

            // When the last key is removed, DifferenceOnlyFilter passes every row again.
            DynamicProperties.Remove(key);

            foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
            {
                if (transformedRecord.IsViewed)
                {
                    transformedRecord.CheckAreValuesDifferent();
                }
            }

            RaisePropertyChanged("AllParametersView");
        }

        /// <summary>
        /// Remove all Value columns from the view.
        /// </summary>
        public void RemoveAllAddedValueColumns()
        {
            // Reads the field directly, so calling this before any column was added creates no
            // list and does nothing.
            if (_dynamicProperties != null)
            {
                foreach (String propertyName in _dynamicProperties)
                {
                    foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
                    {
                        transformedRecord.RemoveProperty(propertyName);
                    }
                }

                // Cleared after the loop, because clearing a list inside its own foreach would
                // throw.
                DynamicProperties.Clear();

                foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
                {
                    if (transformedRecord.IsViewed)
                    {
                        transformedRecord.CheckAreValuesDifferent();
                    }
                }

                RaisePropertyChanged("AllParametersView");
            }
        }

        [System.Obsolete]
        public void AddValuesFromIParameters(IParameters parameters, string key)
        {
            foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
            {
                // Rows are matched by menu number and parameter number only, unlike
                // AddValuesColumn, which also compares names.
                IParameter iParameter = parameters.Parameter(transformedRecord.MenuNumber, transformedRecord.ParameterNumber);
                int i = 0;
                var iKey = key;
                // If a row already has the key, a counter suffix is tried: "Drive" becomes
                // "Drive(1)", then "Drive(2)". The suffixed key carries on to later rows, and only
                // the final key is added to DynamicProperties.
                while (transformedRecord.PropertyExists(key))
                {
                    key = string.Format("{0}({1})", iKey, ++i);
                }
                transformedRecord[key] = iParameter;
            }
            DynamicProperties.Add(key);
            RaisePropertyChanged("AllParametersView");
        }

        [System.Obsolete]
        public void AddValuesFromIParameters(IParameters parameters)
        {
            string key = String.Empty;
            // The key is a device's display name or a parameter file's name without extension, so
            // "setup.par" gives "setup"; any other source gives an empty key and nothing is added.
            if (parameters is IDevice)
            {
                key = (parameters as IDevice).DisplayName;
            }
            else if (parameters is IParameterFile)
            {
                key = Path.GetFileNameWithoutExtension((parameters as IParameterFile).FullPath);
            }
            if (key != string.Empty)
            {
                AddValuesFromIParameters(parameters, key);
            }
        }

        [System.Obsolete]
        public void RemoveValues(string property)
        {
            // Removes the values from every row but, unlike RemoveValuesColumn, does not recheck
            // differences.
            foreach (DynamicParameterViewModel transformedRecord in _observableParameters)
            {
                transformedRecord.RemoveProperty(property);
            }
            DynamicProperties.Remove(property);
            RaisePropertyChanged("AllParametersView");
        }
        #endregion Methods for modifying display

        /// <summary>
        /// Update the parameter that is selected in the view to the provided parameter.
        /// </summary>
        /// <param name="parameter">The parameter that is to be selected in the view.</param>
        public void UpdateSelectedItem(IParameter parameter)
        {
            // Matches by menu number and parameter number; First throws when no row matches, for
            // example for a hidden parameter that has no row.
            _observableParameters.Where(x => x.MenuNumber == parameter.MenuNumber && x.ParameterNumber == parameter.Number).First().IsSelected = true;
        }

        /// <summary>
        /// Refresh the view based on any filter text or filter predicate.
        /// </summary>
        /// <param name="immediate">
        /// Whether the refresh will be peformed immediately or deferred until the
        /// filter text has not changed for a period.
        /// </param>
        public void Refresh(bool immediate = false)
        {
            // Immediate refreshes run now; otherwise RefreshView is scheduled on the shared
            // deferred action after _searchDelay.
            if (immediate)
            {
                RefreshView();
                return;
            }

            if (_deferredAction == null)
            {
                _deferredAction = DeferredAction.Create(RefreshView);
            }
            _deferredAction.Defer(_searchDelay);
        }

        /// <summary>
        /// Rebuild then entire view based upon the currently selected parameters.
        /// </summary>
        public void Rebuild()
        {
            // Refills the existing collection in place, so the same view keeps its sort, filters
            // and current-item subscription. Without rows, this only refreshes, and reading
            // AllParametersView there builds them.
            if (_observableParameters != null)
            {
                if (_parametersource == ParameterSourceEnum.IParameters && _parameters != null)
                {
                    // An IParameters source is re-read so that additions and removals show up; an
                    // enumeration keeps the list it was given.
                    _parameterList = _parameters.Parameters;
                }
                _currentSelections.Clear();
                CurrentItem = null;
                ReleaseParameterViewModels();
                _observableParameters.Clear();
                if (_parameterList != null)
                {
                    // Visible parameters are snapshotted with ToList before rows are added.
                    foreach (IParameter parameter in _parameterList.Where(p => p.Visible).ToList())
                    {
                        DynamicParameterViewModel newRecord = new DynamicParameterViewModel(parameter);
                        newRecord.DynamicParameterChanged += this.OnDynamicParameterChanged;
                        _observableParameters.Add(newRecord);
                    }
                }
            }
            // Refreshes immediately so the filters are re-applied to the new rows.
            Refresh(true);
        }

        /// <summary>
        /// Set the filter text used to search the view.
        /// </summary>
        /// <param name="filter">The text used to search for parameters representation in the view.</param>
        public void SetFilterText(string filter)
        {
            // Applies the filter immediately, then raises FilterText, because this path does not
            // go through the property setter.
            bool filterChanged = ApplyTextFilter(filter, true);

            if (filterChanged)
            {
                RaisePropertyChanged(() => FilterText);
            }
        }

        /// <summary>
        /// Clears the filter text so that all parameters are displayed in the view.
        /// </summary>
        public void ClearFilterText()
        {
            bool filterChanged = ApplyTextFilter(string.Empty, true);
            if (filterChanged)
            {
                RaisePropertyChanged(() => FilterText);
            }
        }

        /// <summary>
        /// Clears any filter flags that have been applied.
        /// </summary>
        public void ClearFilters()
        {
            if (_observableParameters != null)
            {
                foreach (DynamicParameterViewModel parameterViewModel in _observableParameters)
                {
                    // Marks every row as passing, which resets the flags left by
                    // ParameterTextFilter.
                    parameterViewModel.CurrentlyFiltered = true;
                }
            }
        }

        /// <summary>
        /// Displays the notes associated with the currently selected parameter in the Notes window.
        /// </summary>
        public void ShowNotes()
        {
            this.RaiseShowNotes();
        }

        #endregion Methods

        #region Common Events

        /// <summary>
        /// Notifies of the change of current item in the collection to the view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnCurrentChanged(object sender, EventArgs e)
        {
            // Maps the view's current row back to its parameter; when no row is current,
            // CurrentItem becomes null.
            var current = this.AllParametersView != null ? this.AllParametersView.CurrentItem as DynamicParameterViewModel : null;
            this.CurrentItem = current != null ? current.Parameter : null;
            RaiseCurrentChangedEvent(e);
        }

        /// <summary>
        /// Notifies of the change in selection of items in the collection to the view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps _currentSelections as the parameters of selected rows: removals are applied
            // first, then additions that are not already listed, so no parameter appears twice.
            for (int i = 0; i < e.RemovedItems.Count; i++)
            {
                var removedParameterViewModel = e.RemovedItems[i] as DynamicParameterViewModel;
                if (removedParameterViewModel != null)
                {
                    _currentSelections.Remove(removedParameterViewModel.Parameter);
                }
            }
            for (int i = 0; i < e.AddedItems.Count; i++)
            {
                var addedParameterViewModel = e.AddedItems[i] as DynamicParameterViewModel;
                if (addedParameterViewModel != null && !_currentSelections.Contains(addedParameterViewModel.Parameter))
                {
                    _currentSelections.Add(addedParameterViewModel.Parameter);
                }
            }
            // Raised only after the list has been updated, so handlers read the new selection from
            // SelectedItems.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the CurrentChanged / SelectionChanged Event
        /// </summary>
        /// <param name="e">EventArgs</param>
        private void RaiseCurrentChangedEvent(EventArgs e)
        {
            if (CurrentChanged != null)
            {
                CurrentChanged(this, e);
            }
        }
        #endregion Common Events

        private void RaiseShowNotes()
        {
            if (OnShowNotes != null)
            {
                OnShowNotes(this, EventArgs.Empty);
            }
        }

        internal void RaiseContextMenuOpening(object sender, ContextMenuEventArgs args)
        {
            if (ContextMenuOpening != null)
            {
                // Forwards the grid's original sender and arguments unchanged.
                ContextMenuOpening(sender, args);
            }
        }

        /// <summary>
        /// Perform clean-up prior destruction
        /// </summary>
        public override void Dispose()
        {
            // Unhooks first, while _parameters and _parameterList still point at the sources that
            // were subscribed.
            UnhookParameterSourceEvents();
            if (_offlineDevice != null)
            {
                _offlineDevice.PropertyChanged -= OfflineDevicePropertyChanged;
                _offlineDevice = null;
            }
            if (_observableParameters != null)
            {
                // Rows are detached and disposed before the collection is emptied and dropped.
                ReleaseParameterViewModels();
                _observableParameters.Clear();
            }
            if (_allParametersView != null)
            {
                _allParametersView.CurrentChanged -= OnCurrentChanged;
            }
            _parameterList = null;
            _observableParameters = null;

            if (_currentSelections != null)
            {
                _currentSelections.Clear();
            }

            this.CurrentItem = null;
            _parameters = null;
            _parameterListingColumnManager = null;
            _allParametersView = null;
            base.Dispose();
        }

#region Enums

        /// <summary>
        /// Records which kind of source last supplied the parameters; only IParameters makes
        /// Rebuild re-read the list from _parameters.
        /// </summary>
        private enum ParameterSourceEnum
        {
            Unknown,
            IParameters,
            IParameterEnumeration
        }

#endregion

    }
}
