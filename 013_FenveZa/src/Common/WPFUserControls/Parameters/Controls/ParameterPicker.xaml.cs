/*
 * Lets the user pick a device parameter from a popup with a favorites tab, a per-menu tab and a
 * text search, binding to itself as data context. Assigning ViewData hooks the device's
 * RequestValuesComplete and ConfigurationStateChanged events and rebuilds ParameterCollection via
 * LoadCollection. LoadCollection uses SelectedIndex to choose between ParamList (fed by
 * FavoriteParameters) and SelectedMenuItem's parameters. Setting SearchString runs a device search
 * chosen by how the text parses. All lists go through LoadListOfParameters, which sorts, filters
 * and labels them. Loaded re-hooks the device events and Unloaded unhooks them through Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Common.Utils.MVVM.Commands;
using System.Windows.Input;
using FenveZa.Common;
using FenveZa.Parameters;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;

namespace FenveZa.Common.WPFUserControls.Parameters.Controls
{
    /// <summary>
    /// Interaction logic for ParameterPicker.xaml
    /// </summary>
    public partial class ParameterPicker : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Setting favorites copies them into ParamList through FavoriteParametersChanged; the
        /// displayed list is not rebuilt until LoadCollection runs again.
        /// </summary>
        public static readonly DependencyProperty FavoriteParametersProperty = DependencyProperty.Register(
            "FavoriteParameters",
            typeof(IEnumerable<IParameter>),
            typeof(ParameterPicker),
            new PropertyMetadata(null, FavoriteParametersChanged));

        private KeyValuePair<string, IParameter> _selectedParameterPair;
        /// <summary>
        /// Items pair a display label with its parameter; the ParameterCollection setter swaps in a
        /// whole new collection on every reload rather than editing this one.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, IParameter>> _parameterCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
        /// <summary>
        /// Results of the latest search; its count drives SearchListIsVisible.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, IParameter>> _searchParameterCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
        private IEnumerable<IParameter> _paramList;
        private string _searchString;
        private string _chosenParameterString = string.Empty;
        /// <summary>
        /// Active tab: 0 lists favorites, 1 lists the selected menu's parameters, and
        /// LoadCollection yields an empty list for any other value.
        /// </summary>
        private int _selectedIndex;
        private bool _parameterValueSetFromSource;
        /// <summary>
        /// Registered separately from ViewData, which keeps its device in _viewData rather than in
        /// this dependency property.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(IDevice), typeof(ParameterPicker), new PropertyMetadata(null));
        private IDevice _viewData;
        private IMenu _selectedMenuItem;
        private IEnumerable<IMenu> _menuList;
        private bool _parameterValueChangedHandled;
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(IParameter), typeof(ParameterPicker), new PropertyMetadata(null));
        /// <summary>
        /// Binds two-way by default, so a plain binding in the host writes back without an explicit
        /// mode.
        /// </summary>
        public static readonly DependencyProperty ParameterValueProperty = DependencyProperty.Register(
            "ParameterValue", typeof(PValue), typeof(ParameterPicker), new FrameworkPropertyMetadata(PValue.Unknown, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ParameterValueChanged));
        /// <summary>
        /// Defaults to true and, like ParameterValue, binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty ParameterValidProperty = DependencyProperty.Register("ParameterValid", typeof(bool), typeof(ParameterPicker), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register("TextBoxWidth", typeof(int), typeof(ParameterPicker), new PropertyMetadata(100));
        private bool _searchListIsVisible;
        private string _logicErrorText = string.Empty;

        /// <summary>
        /// The control is its own data context so the XAML binds straight to these properties;
        /// device events are wired on Loaded and by the ViewData setter, not here.
        /// </summary>
        public ParameterPicker()
        {
            InitializeComponent();
            DataContext = this;
            RemoveParameterCommand = new DelegateCommand(RemoveParameter);
            Loaded += PickerControlLoaded;
        }

        #region Properties

        public bool SaveToHistoryOnSelection { get; set; }

        public int HistorySize { get; set; }

        public string HistoryFile { get; set; }

        /// <summary>
        /// Must subscribe to configuration state changed or 
        /// there won't be a list of parameters populated when 
        /// the app starts or when the drive is changed
        /// </summary>
        private void OnViewDataConfigurationStateChanged(ConfigurationState state)
        {
            // Only the OfflineUnknown state with a device present rebuilds the menu list; any
            // other state is ignored.
            if (state != ConfigurationState.OfflineUnknown || ViewData == null)
            {
                return;
            }

            // The filter is deferred, so menus whose names contain the case-sensitive text "Empty"
            // are dropped each time MenuList is enumerated.
            MenuList = ViewData.Menus.Where(item => !item.Name.Contains("Empty"));
        }

        private void OnViewDataRequestValuesComplete()
        {
            // The handler removes itself, so it rebuilds the list once; later completions on the
            // same device cause no reload until a different device is assigned or the picker is
            // loaded again.
            _viewData.RequestValuesComplete -= OnViewDataRequestValuesComplete;
            ParameterCollection = LoadCollection();
        }

        private void ListViewLoaded(object sender, RoutedEventArgs e)
        {
            HideAdorner();
        }

        private void PickerControlLoaded(object sender, RoutedEventArgs e)
        {
            // With no device yet nothing is attached; otherwise removing before adding keeps a
            // single subscription per handler, whether the ViewData setter already attached them,
            // Dispose removed them on an earlier unload, or the completion handler removed itself.
            if (_viewData == null)
            {
                return;
            }

            _viewData.RequestValuesComplete -= OnViewDataRequestValuesComplete;
            _viewData.ConfigurationStateChanged -= OnViewDataConfigurationStateChanged;
            _viewData.RequestValuesComplete += OnViewDataRequestValuesComplete;
            _viewData.ConfigurationStateChanged += OnViewDataConfigurationStateChanged;
        }

        private void PickerControlUnloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        private void TabStackPanelMouseDown(object sender, MouseButtonEventArgs e)
        {
            // FindName returns null when the template is not applied or lacks the part, and the
            // resulting exception is swallowed so the click simply does nothing.
            try
            {
                ((Popup)textBox.Template.FindName("CustomPopup", textBox)).IsOpen = false;
            }
            catch (Exception) { }
        }

        private void BorderMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the same template popup; failures are swallowed as in TabStackPanelMouseDown.
            try
            {
                ((Popup)textBox.Template.FindName("CustomPopup", textBox)).IsOpen = true;
            }
            catch (Exception) { }
        }

        private void ParamCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Empty selections, including a selection being cleared, and picks in the
                // MenuParameters list leave the popup open; any other pick closes it.
                if (((ListView)sender).SelectedItems.Count <= 0 || ((ListView)sender).Name.Equals("MenuParameters"))
                {
                    return;
                }

                ((Popup)textBox.Template.FindName("CustomPopup", textBox)).IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        private void SearchParamCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing the results' selection leaves the search popup open; only a real pick
                // closes it.
                if (((ListView) sender).SelectedItems.Count <= 0)
                {
                    return;
                }

                SearchPopup.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        private void SearchTbSearch(object sender, RoutedEventArgs e)
        {
            var tb = (SearchTextBox)sender;
            // Trimming keeps surrounding spaces out of the parse checks and the query; the setter
            // runs the search immediately.
            SearchString = tb.Text.Trim();
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Reloads from the chosen menu whatever SelectedIndex is; with no menu selected
                // the current list is kept.
                if (SelectedMenuItem != null)
                {
                    var paramList = SelectedMenuItem.Parameters;
                    ParameterCollection = LoadListOfParameters(paramList);
                }
            }
            catch (Exception)
            {
            }
        }

        private static void FavoriteParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // e.NewValue may be null, which makes HasFavorites false.
            var picker = (ParameterPicker)d;
            var favParameters = (IEnumerable<IParameter>)e.NewValue;

            // Restores the control as its own data context when it is null, so bindings to
            // ParamList and HasFavorites still resolve.
            if (picker.DataContext == null)
            {
                picker.DataContext = picker;
            }

            picker.ParamList = favParameters;
        }

        private void PickerTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled stops this tab change from bubbling on as a
            // SelectionChanged to ancestor selectors.
            e.Handled = true;
        }

        private void CustomPopupLoaded(object sender, RoutedEventArgs e)
        {
            // Opening the popup resets to the favorites tab; the SelectedIndex setter reloads
            // ParameterCollection as a side effect.
            SelectedIndex = 0;
        }

        private static void ParameterValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public IDevice ViewData
        {
            get
            {
                return _viewData;
            }
            set
            {
                // Events move from the old device to the new one only when the instance changes,
                // so reassigning the same device does not subscribe twice.
                if (_viewData != value)
                {
                    if (_viewData != null)
                    {
                        _viewData.RequestValuesComplete -= OnViewDataRequestValuesComplete;
                        _viewData.ConfigurationStateChanged -= OnViewDataConfigurationStateChanged;
                    }

                    _viewData = value;

                    if (_viewData != null)
                    {
                        _viewData.RequestValuesComplete += OnViewDataRequestValuesComplete;
                        _viewData.ConfigurationStateChanged += OnViewDataConfigurationStateChanged;
                    }

                    RaisePropertyChanged("ViewData");
                }

                // Runs even when the device is unchanged, so reassigning ViewData forces a reload
                // of the current tab.
                ParameterCollection = LoadCollection();
            }
        }

        [Category("Custom")]
        public int TextBoxWidth
        {
            get { return (int)GetValue(TextBoxWidthProperty); }
            set { SetValue(TextBoxWidthProperty, value); }
        }

        [Category("Custom")]
        public bool ParameterValid
        {
            get { return (bool)GetValue(ParameterValidProperty); }
            set { SetValue(ParameterValidProperty, value); }
        }

        [Category("Custom")]
        public IEnumerable<IParameter> FavoriteParameters
        {
            get { return (IEnumerable<IParameter>)GetValue(FavoriteParametersProperty); }
            set { SetValue(FavoriteParametersProperty, value); }
        }

        private void LoadSearchParametersCollection()
        {
            var paramCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();

            // Without a device the results become an empty list, which also hides the search list.
            if (ViewData == null)
            {
                SearchParameterCollection = paramCollection;
                return;
            }

            try
            {
                // A null or empty search leaves the empty collection in place.
                if (!string.IsNullOrEmpty(SearchString))
                {
                    int searchInt;

                    // Query kind follows the parse: "42" or "-3" gives "Number==42" or
                    // "Number==-3"; "1.5" fails the integer parse, passes the decimal one and
                    // gives "MenuParameter==1.5"; "1,5" or "spe" falls through to "StartName==".
                    if (int.TryParse(SearchString, out searchInt))
                    {
                        paramCollection =
                            LoadListOfParameters(
                                ViewData.ParameterSearch(string.Format("Number=={0}",
                                                                        SearchString)));
                    }
                    else
                    {
                        decimal searchDecimal;

                        // Only a decimal point is accepted here, with no sign, thousands separator
                        // or exponent, and "." is the separator whatever the UI culture.
                        if (decimal.TryParse(SearchString, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out searchDecimal))
                        {
                            paramCollection =
                                LoadListOfParameters(
                                    ViewData.ParameterSearch(string.Format("MenuParameter=={0}",
                                                                            SearchString)));
                        }
                        else
                        {
                            paramCollection =
                                LoadListOfParameters(
                                    ViewData.ParameterSearch(string.Format("StartName=={0}",
                                                                            SearchString)));
                        }
                    }
                }
            }
            catch (Exception) { }

            // If the search threw, the empty collection is published, so a failed search just
            // hides the list.
            SearchParameterCollection = paramCollection;
        }

        /// <summary>
        /// Builds a fresh list for the active tab without publishing it; callers assign the result
        /// to ParameterCollection.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, IParameter>> LoadCollection()
        {
            var paramCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();

            if (ViewData == null)
            {
                return paramCollection;
            }

            try
            {
                // Tab 1 needs the device to have at least one menu and a selected menu, otherwise
                // the list stays empty.
                if (SelectedIndex == 0)
                {
                    paramCollection = LoadListOfParameters(ParamList);
                }
                else if (SelectedIndex == 1 && ViewData.Menus.Count() > 0 && SelectedMenuItem != null)
                {
                    var paramList = SelectedMenuItem.Parameters;
                    paramCollection = LoadListOfParameters(paramList);
                }
            }
            catch (Exception) { }
            // Any failure while reading the device yields the empty collection created at the
            // start.
            return paramCollection;
        }

        /// <summary>
        /// A null input gives an empty collection; if enumeration throws part way, the items added
        /// so far are returned.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, IParameter>> LoadListOfParameters(IEnumerable<IParameter> parameters)
        {
            var paramCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();

            try
            {
                if (parameters != null)
                {
                    // Ordered by Identifier using its default comparison; parameters whose Visible
                    // is false are left out.
                    foreach (var parameter in parameters.OrderBy(p => p.Identifier))
                    {
                        if (parameter.Visible)
                        {
                            paramCollection.Add(
                                new KeyValuePair<string, IParameter>(
                                    GetParameterDisplayText(parameter),
                                    parameter));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return paramCollection;
        }

        private static string GetParameterDisplayText(IParameter parameter)
        {
            // The identifier in parentheses, then the caption: identifier 12 and caption Speed
            // give "(12) Speed".
            return string.Format("({0}) {1}", parameter.Identifier, parameter.Caption);
        }

        private void HideAdorner()
        {
        }

        /// <summary>
        /// Bound to RemoveParameterCommand: clears the picks in the favorites and menu-list views,
        /// selects the first MenuParameters entry, then returns to the favorites tab, which reloads
        /// ParameterCollection; ViewData must be set, since its indexer is read without a null
        /// check.
        /// </summary>
        private void RemoveParameter()
        {

            SetListViewSelectedIndex("FavParamCollection", -1);
            SetListViewSelectedIndex("MenuListParameters", -1);
            SetListViewSelectedIndex("MenuParameters", 0);

            var parameter = ViewData[0, 0];
            SelectedParameterPair = new KeyValuePair<string, IParameter>(string.Empty, parameter);
            SelectedIndex = 0;
        }

        /// <summary>
        /// The list view is looked up in the text box's template; a missing view is ignored, and an
        /// index at or past the item count is skipped, so 0 on an empty list changes nothing while
        /// -1 always clears.
        /// </summary>
        private void SetListViewSelectedIndex(string listViewName, int selectedIndex)
        {
            var listView = textBox.Template.FindName(listViewName, textBox) as ListView;
            if (listView == null)
            {
                return;
            }

            if (selectedIndex < listView.Items.Count)
            {
                listView.SelectedIndex = selectedIndex;
            }
        }

        public bool ParameterValueChangedHandled
        {
            get { return _parameterValueChangedHandled; }
        }

        public string LogicErrorText
        {
            get { return _logicErrorText; }
            set
            {
                _logicErrorText = value;
                RaisePropertyChanged("LogicErrorText");
            }
        }

        /// <summary>
        /// Changing the menu only notifies; the list is reloaded by ComboBoxSelectionChanged or the
        /// next LoadCollection.
        /// </summary>
        public IMenu SelectedMenuItem
        {
            get
            {
                return _selectedMenuItem;
            }
            set
            {
                _selectedMenuItem = value;
                RaisePropertyChanged("SelectedMenuItem");
            }
        }

        public void SetParameterFromSource(PValue parameterValue)
        {
        }

        #region Properties

        public KeyValuePair<string, IParameter> SelectedParameterPair
        {
            get
            {
                return _selectedParameterPair;
            }
            set
            {
            }
        }

        public string SearchString
        {
            get
            {
                return _searchString;
            }
            // Each assignment runs a new search synchronously, even when the text is unchanged.
            set
            {
                _searchString = value;
                RaisePropertyChanged("SearchString");
                LoadSearchParametersCollection();
            }
        }

        public ObservableCollection<KeyValuePair<string, IParameter>> ParameterCollection
        {
            get { return _parameterCollection; }
            // Replacing the instance and notifying makes bound views rebind to the new list.
            set
            {
                _parameterCollection = value;
                RaisePropertyChanged("ParameterCollection");
            }
        }

        public ObservableCollection<KeyValuePair<string, IParameter>> SearchParameterCollection
        {
            get
            {
                return _searchParameterCollection;
            }
            set
            {
                _searchParameterCollection = value;
                RaisePropertyChanged("SearchParameterCollection");
                // Raised as well because SearchListIsVisible is computed from this collection's
                // count.
                RaisePropertyChanged("SearchListIsVisible");
            }
        }

        public bool SearchListIsVisible
        {
            get
            {
                // Recomputed on every read: true only while at least one search result exists,
                // overwriting the stored field each time.
                return _searchListIsVisible = _searchParameterCollection.Count > 0;
            }
            set
            {
                _searchListIsVisible = value;
                RaisePropertyChanged("SearchListIsIsVisible");
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Stored before reloading because LoadCollection reads SelectedIndex to pick the
                // tab's source.
                _selectedIndex = value;
                ParameterCollection = LoadCollection();
                RaisePropertyChanged("SelectedIndex");
            }
        }

        public IEnumerable<IParameter> ParamList
        {
            get { return _paramList; }
            set
            {
                // HasFavorites is derived from this list, so both are announced;
                // ParameterCollection is not reloaded here.
                _paramList = value;
                RaisePropertyChanged("ParamList");
                RaisePropertyChanged("HasFavorites");
            }
        }

        public bool HasFavorites
        {
            // Any() enumerates the sequence, so a lazy favorites source is evaluated on each read.
            get { return _paramList != null && _paramList.Any(); }
        }

        public string ChosenParameterString
        {
            get { return _chosenParameterString; }
            set
            {
                // Must not be null, since IsRemoveParameterVisible trims it; that derived value's
                // change is announced here.
                _chosenParameterString = value;
                RaisePropertyChanged("ChosenParameterString");
                RaisePropertyChanged("IsRemoveParameterVisible");
            }
        }

        public bool IsRemoveParameterVisible
        {
            // Whitespace-only text counts as no choice, hiding the remove action.
            get { return !ChosenParameterString.Trim().Equals(string.Empty); }
        }

        public ICommand RemoveParameterCommand { get; private set; }
        public IEnumerable<IMenu> MenuList
        {
            get { return _menuList; }
            set
            {
                _menuList = value;
                RaisePropertyChanged("MenuList");
            }
        }

        #endregion

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Does nothing when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public void Dispose()
        {
            // Only unhooks the device events; the device reference is kept, so a later Loaded
            // hooks them again and the control stays usable.
            if (ViewData == null)
            {
                return;
            }

            ViewData.RequestValuesComplete -= OnViewDataRequestValuesComplete;
            ViewData.ConfigurationStateChanged -= OnViewDataConfigurationStateChanged;
        }
    }
}
