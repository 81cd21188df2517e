/*
 * A WPF picker lets the user choose one device parameter from a favorites list, from a menu's
 * parameter list or by typed search, and exposes the choice as the two-way-bindable
 * ParameterValue. A value coming from the binding goes through ParameterValueChanged into
 * SetParameterFromSource, which assigns ViewData, fills MenuList and selects the matching
 * parameter pair. A choice made in the picker goes the other way: SelectedParameterPair builds a
 * new ParameterSelection and writes it to ParameterValue. Two flags, _parameterValueSetFromSource
 * and _parameterValueChangedHandled, keep these two directions from feeding back into each other.
 * The visible list is rebuilt by LoadCollection from the active tab, and search results are
 * rebuilt by LoadSearchParametersCollection whenever SearchString changes. Device event handlers
 * are moved when ViewData changes and are detached in Dispose, which runs on Unloaded.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Virgo.Common.DriveControls.Common;
using FenveZa.Virgo.Common.DriveControls.Strings;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FenveZa.Virgo.Common.DriveControls.Views
{
    /// <summary>
    /// Interaction logic for ParameterPicker.xaml
    /// </summary>
    public partial class ParameterPicker : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// FavoriteParametersChanged copies each new value into ParamList, so it decides
        /// HasFavorites and what the favorites tab (index 0) lists.
        /// </summary>
        public static readonly DependencyProperty FavoriteParametersProperty =
            DependencyProperty.Register("FavoriteParameters", typeof(IEnumerable<IParameter>),
            typeof(ParameterPicker), new PropertyMetadata(null, FavoriteParametersChanged));

        /// <summary>
        /// Binds two-way by default, so a pick made in the picker reaches the bound source; values
        /// from the source are handled in ParameterValueChanged.
        /// </summary>
        public static readonly DependencyProperty ParameterValueProperty =
            DependencyProperty.Register("ParameterValue", typeof(ParameterSelection), typeof(ParameterPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ParameterValueChanged));

        /// <summary>
        /// Registered as two-way by default with a default of true.
        /// </summary>
        public static readonly DependencyProperty ParameterValidProperty =
            DependencyProperty.Register("ParameterValid", typeof(bool), typeof(ParameterPicker),
            new FrameworkPropertyMetadata((bool?)true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Falls back to 100 when markup sets no width.
        /// </summary>
        public static readonly DependencyProperty TextBoxWidthProperty =
                            DependencyProperty.Register("TextBoxWidth", typeof(int),
                            typeof(ParameterPicker), new PropertyMetadata(100));

        /// <summary>
        /// Key is the display text "(Identifier) Caption" and Value is the parameter itself; until
        /// the first assignment Value is null.
        /// </summary>
        private KeyValuePair<string, IParameter> _selectedParameterPair;
        private IEnumerable<IParameter> _paramList;
        private string _searchString;
        private int _selectedIndex;
        /// <summary>
        /// True only while SetParameterFromSource assigns SelectedParameterPair, so that setter
        /// does not write a ParameterValue back to the source it just read.
        /// </summary>
        private bool _parameterValueSetFromSource;
        private IDevice _viewData;
        private IMenu _selectedMenuItem;
        private ObservableCollection<KeyValuePair<string, IParameter>> _parameterCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
        private ObservableCollection<KeyValuePair<string, IParameter>> _searchParameterCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
        private IEnumerable<IMenu> _menuList;
        /// <summary>
        /// Starts as an empty string rather than null, because IsRemoveParameterVisible calls Trim
        /// on it before any selection exists.
        /// </summary>
        private string _chosenParameterString = string.Empty;
        private string _logicErrorText = string.Empty;
        /// <summary>
        /// True only while SelectedParameterPair writes ParameterValue, which makes
        /// ParameterValueChanged return early instead of reloading the value the picker itself
        /// produced.
        /// </summary>
        private bool _parameterValueChangedHandled;
        private bool _searchListIsVisible;

        public ParameterPicker()
        {
            InitializeComponent();
            // The control is its own binding source, so the XAML binds straight to these
            // properties.
            DataContext = this;
            this.RemoveParameterCommand = new DelegateCommand(this.RemoveParameter);
        }

        private void OnViewDataConfigurationStateChanged(ConfigurationState state)
        {
            // Menus are read only once configuration is complete, and menus whose name contains
            // "Empty" are dropped, the same filter SetParameterFromSource uses.
            if (state == ConfigurationState.Complete && ViewData != null)
            {
                MenuList = ViewData.Menus.Where(item => !item.Name.Contains("Empty"));
            }
        }

        private void OnViewDataRequestValuesComplete()
        {
            // The handler removes itself, so this reload runs once per subscription; the ViewData
            // setter subscribes again only when a different device is assigned.
            ViewData.RequestValuesComplete -= OnViewDataRequestValuesComplete;
            ParameterCollection = LoadCollection();
        }

        private void ListViewLoaded(object sender, RoutedEventArgs e)
        {
            if (ViewData != null)
            {
                // Removing before adding keeps a single subscription even when Loaded fires more
                // than once or the ViewData setter has already subscribed.
                ViewData.ConfigurationStateChanged -= OnViewDataConfigurationStateChanged;
                ViewData.ConfigurationStateChanged += OnViewDataConfigurationStateChanged;
            }

            this.HideAdorner();
        }

        private void PickerControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Dispose only detaches the device handlers; a later Loaded reattaches
            // ConfigurationStateChanged through ListViewLoaded.
            Dispose();
        }

        private void TabStackPanelMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The popup belongs to the SearchTextBox template, so it is found by name; any
                // exception from the lookup is logged instead of escaping the mouse handler.
                SearchTextBox searchTextBox = textBox;
                var popup = (Popup)searchTextBox.Template.FindName("CustomPopup", searchTextBox);
                popup.IsOpen = false;
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }
        }

        private void BorderMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SearchTextBox searchTextBox = textBox;
                var popup = (Popup)searchTextBox.Template.FindName("CustomPopup", searchTextBox);
                // Clicking the border opens the same templated popup that a click on the tab panel
                // closes.
                popup.IsOpen = true;
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }
        }

        private void ParamCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Deselections, and picks in the list named "MenuParameters", leave the popup
                // open; a pick in any other list closes it.
                if (((ListView)sender).SelectedItems.Count <= 0 || ((ListView)sender).Name.Equals("MenuParameters"))
                {
                    return;
                }

                SearchTextBox searchTextBox = textBox;
                var popup = (Popup)searchTextBox.Template.FindName("CustomPopup", searchTextBox);
                popup.IsOpen = false;
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }
        }

        private void SearchParamCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The search popup closes only once a result is actually selected, not when the
                // selection is cleared.
                if (((ListView)sender).SelectedItems.Count <= 0)
                {
                    return;
                }

                SearchPopup.IsOpen = false;
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }
        }

        private void SearchTbSearch(object sender, RoutedEventArgs e)
        {
            var searchText = (SearchTextBox)sender;
            // The trimmed text goes to SearchString, whose setter runs the search right away.
            SearchString = searchText.Text.Trim();
        }

        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The shown list is rebuilt from the newly chosen menu; a null selection leaves
                // the current list as it is.
                if (SelectedMenuItem != null)
                {
                    IEnumerable<IParameter> renderParameters = SelectedMenuItem.Parameters;
                    ParameterCollection = LoadListOfParameters(renderParameters);
                }
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }
        }

        public FenveZa.Devices.IDevice ViewData
        {
            get { return _viewData; }
            set
            {
                // Handlers move from the old device to the new one only when the reference
                // changes, so an instance never holds two subscriptions from this picker.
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
                // Reloads on every assignment, including when the same device is set again.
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
        public ParameterSelection ParameterValue
        {
            get { return (ParameterSelection)GetValue(ParameterValueProperty); }
            set { SetValue(ParameterValueProperty, value); }
        }

        private static void ParameterValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ParameterPicker)d;
            // This is the flag SelectedParameterPair raises while it writes ParameterValue, so the
            // picker's own output is not read back into it.
            if (picker.ParameterValueChangedHandled)
            {
                return;
            }

            var value = (ParameterSelection)e.NewValue;
            // Puts the self data context back if it was cleared before a value arrived.
            if (picker.DataContext == null)
            {
                picker.DataContext = picker;
            }

            // A null value is ignored, and the current device and selection are kept.
            if (value != null)
            {
                picker.SetParameterFromSource(value);
            }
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

        private static void FavoriteParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ParameterPicker)d;
            var value = (IEnumerable<IParameter>)e.NewValue;

            if (picker.DataContext == null)
            {
                picker.DataContext = picker;
            }

            // The ParamList setter also raises HasFavorites, so which tab shows first follows this
            // value.
            picker.ParamList = value;
        }

        private void LoadSearchParametersCollection()
        {
            var collection = new ObservableCollection<KeyValuePair<string, IParameter>>();

            // With no device the results are cleared, which also hides the search list through
            // SearchListIsVisible.
            if (ViewData == null)
            {
                SearchParameterCollection = collection;
                return;
            }

            //create an empty collection or list of parametersd 
            try
            {
                // A null or empty search string leaves the result list empty.
                if (!string.IsNullOrEmpty(SearchString))
                {
                    int number;
                    // Whole numbers search by number, for example "12" sends the query
                    // "Number==12".
                    if (int.TryParse(SearchString, out number))
                    {
                        var searchCollection = string.Format("Number=={0}", SearchString);
                        var parameters = ViewData.ParameterSearch(searchCollection);
                        collection = LoadListOfParameters(parameters);
                    }
                    else
                    {
                        decimal menuNumber;
                        // Text that is not an int but parses as an invariant-culture decimal, for
                        // example "3.05", sends "MenuParameter==3.05"; the raw string, not the
                        // parsed number, goes into the query.
                        if (decimal.TryParse(SearchString, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out menuNumber))
                        {
                            var searchCollection = string.Format("MenuParameter=={0}", SearchString);
                            var parameters = ViewData.ParameterSearch(searchCollection);
                            collection = LoadListOfParameters(parameters);
                        }
                        else
                        {
                            // Any other text, for example "Speed", is sent as "StartName==Speed".
                            var searchCollection = string.Format("StartName=={0}", SearchString);
                            var parameters = ViewData.ParameterSearch(searchCollection);
                            collection = LoadListOfParameters(parameters);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed search is logged and gives an empty result list.
                LoggerWrapper.Logger.Error(ex);
            }

            SearchParameterCollection = collection;
        }

        public ObservableCollection<KeyValuePair<string, IParameter>> ParameterCollection
        {
            get
            {
                return _parameterCollection;
            }

            set
            {
                _parameterCollection = value;
                this.RaisePropertyChanged("ParameterCollection");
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
                // SearchListIsVisible is computed from this collection's count, so it is raised
                // together with it.
                RaisePropertyChanged("SearchListIsVisible");
            }
        }

        public bool SearchListIsVisible
        {
            // Recomputed from the result count on every read, so a value assigned through the
            // setter only lasts until the next read.
            get { return _searchListIsVisible = _searchParameterCollection.Count > 0; }
            set
            {
                _searchListIsVisible = value;
                RaisePropertyChanged("SearchListIsIsVisible");
            }
        }

        #region LoadCollection

        /// <summary>
        /// Tab index 0 lists the favorites from ParamList. Index 1 lists the selected menu's
        /// parameters, but only when the device has menus and one is selected. Any other index, a
        /// missing menu or an exception gives an empty list, and the exception is logged.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, IParameter>> LoadCollection()
        {
            var collection = new ObservableCollection<KeyValuePair<string, IParameter>>();
            if (ViewData == null)
            {
                return collection;
            }

            // create a empty collection or list of parameters
            // populate favorite or menu parameters

            try
            {
                if (SelectedIndex == 0)
                {
                    collection = LoadListOfParameters(ParamList);
                }
                else
                {
                    if (SelectedIndex == 1 && ViewData.Menus.Count() > 0 && SelectedMenuItem != null)
                    {
                        IEnumerable<IParameter> renderParameters = SelectedMenuItem.Parameters;
                        collection = LoadListOfParameters(renderParameters);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }

            return collection;
        }

        #endregion

        #region Properties

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                // The reload runs before the notification and happens even when the index does not
                // change.
                ParameterCollection = LoadCollection();
                RaisePropertyChanged("SelectedIndex");
            }
        }

        public IEnumerable<IParameter> ParamList
        {
            get { return _paramList; }
            set
            {
                _paramList = value;
                RaisePropertyChanged("ParamList");
                RaisePropertyChanged("HasFavorites");
            }
        }

        public bool HasFavorites
        {
            // False for both null and empty favorites; SelectFirstVisibleTab uses it to choose the
            // starting tab.
            get { return this._paramList == null ? false : this._paramList.Any(); }
        }

        public string ChosenParameterString
        {
            get { return _chosenParameterString; }
            set
            {
                _chosenParameterString = value;
                RaisePropertyChanged("ChosenParameterString");
                // IsRemoveParameterVisible is computed from this text, so it is raised together
                // with it.
                RaisePropertyChanged("IsRemoveParameterVisible");
            }
        }

        public bool IsRemoveParameterVisible
        {
            // Text made only of whitespace counts as nothing chosen and hides the remove action.
            get { return !this.ChosenParameterString.Trim().Equals(string.Empty); }
        }

        public ICommand RemoveParameterCommand { get; private set; }

        public IEnumerable<IMenu> MenuList
        {
            get { return _menuList; }
            set
            {
                _menuList = value;
                this.RaisePropertyChanged("MenuList");
            }
        }

        public IMenu SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set
            {
                // Setting the menu does not reload the list; ComboBoxSelectionChanged does that.
                _selectedMenuItem = value;
                this.RaisePropertyChanged("SelectedMenuItem");
            }
        }

        public string MenusLabel
        {
            get { return SR.ParameterPicker_MenusLabel; }
        }

        public string SelectMenuLabel
        {
            get { return SR.ParameterPicker_SelectMenuLabel; }
        }

        public string SelectParameterLabel
        {
            get { return SR.ParameterPicker_SelectParameterLabel; }
        }

        public string FavoritesLabel
        {
            get { return SR.ParameterPicker_FavoritesLabel; }
        }

        public bool ParameterValueChangedHandled
        {
            get { return _parameterValueChangedHandled; }
        }

        #endregion

        #region SearchBox Events

        private void HideAdorner()
        {
        }

        /// <summary>
        /// An identifier X with caption Y gives "(X) Y", which is the key used in every list and in
        /// ChosenParameterString.
        /// </summary>
        private static string GetParameterDisplayText(IParameter parameter)
        {
            return string.Format("({0}) {1}", parameter.Identifier, parameter.Caption);
        }

        private ObservableCollection<KeyValuePair<string, IParameter>> LoadListOfParameters(IEnumerable<IParameter> parameters)
        {
            var collection = new ObservableCollection<KeyValuePair<string, IParameter>>();
            try
            {
                if (parameters != null)
                {
                    // Items are sorted by Identifier and hidden parameters are skipped; a null
                    // input gives an empty list, and an exception keeps the items added so far.
                    foreach (var parameter in parameters.OrderBy(p => p.Identifier))
                    {
                        if (parameter.Visible)
                        {
                            collection.Add(new KeyValuePair<string, IParameter>(GetParameterDisplayText(parameter), parameter));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }

            return collection;
        }

        public void SetParameterFromSource(ParameterSelection parameterValue)
        {
            try
            {
                // ViewData is assigned first so that the indexer lookup below uses the device
                // carried by the selection.
                ViewData = parameterValue.ViewData;
                // Null Menus gives an empty menu list instead of failing inside Where.
                if (ViewData.Menus != null)
                {
                    MenuList = ViewData.Menus.Where(item => !item.Name.Contains("Empty"));
                }
                else
                {
                    MenuList = new List<IMenu>();
                }

                LogicErrorText = string.Empty;
                // Raised around the SelectedParameterPair assignment so the setter does not write
                // ParameterValue back; if the lookup finds nothing, the previous selection stays.
                _parameterValueSetFromSource = true;
                var parameter = this.ViewData[parameterValue.ParameterNumber.Menu, parameterValue.ParameterNumber.Parameter];
                if (parameter != null)
                {
                    this.SelectedParameterPair = new KeyValuePair<string, IParameter>(
                        ParameterPicker.GetParameterDisplayText(parameter), parameter);
                }

                _parameterValueSetFromSource = false;
            }
            catch (Exception ex)
            {
                LoggerWrapper.Logger.Error(ex);
            }
        }

        public KeyValuePair<string, IParameter> SelectedParameterPair
        {
            get { return _selectedParameterPair; }
            set
            {
                _selectedParameterPair = value;
                RaisePropertyChanged("SelectedParameterPair");
                // Parameter 0 in menu 0 counts as no selection and clears the chosen text;
                // RemoveParameter selects exactly that pair.
                ChosenParameterString = (_selectedParameterPair.Value.MenuNumber == 0 && _selectedParameterPair.Value.Number == 0) ?
                    string.Empty : _selectedParameterPair.Key;
                if (!_parameterValueSetFromSource)
                {
                    // The handled flag wraps the write so ParameterValueChanged skips reloading
                    // from this value.
                    this._parameterValueChangedHandled = true;
                    this.ParameterValue = new ParameterSelection(new ParameterNumber(_selectedParameterPair.Value.MenuNumber, _selectedParameterPair.Value.Number), this.ViewData);
                    this._parameterValueChangedHandled = false;
                }
            }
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

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                RaisePropertyChanged("SearchString");
                LoadSearchParametersCollection();
            }
        }

        #endregion

        /// <summary>
        /// Clears the selection in the templated favorites and menu lists and resets
        /// "MenuParameters" to its first item. It then selects the device's parameter at menu 0,
        /// parameter 0, which SelectedParameterPair shows as empty and writes back as
        /// ParameterValue. Last, it returns to the first available tab.
        /// </summary>
        void RemoveParameter()
        {
            this.SetListViewSelectedIndex("FavParamCollection", -1);
            this.SetListViewSelectedIndex("MenuListParameters", -1);
            this.SetListViewSelectedIndex("MenuParameters", 0);
            var parameter = ViewData[0, 0];
            this.SelectedParameterPair = new KeyValuePair<string, IParameter>(string.Empty, parameter);
            SelectFirstVisibleTab();
        }

        void SelectFirstVisibleTab()
        {
            // Opens the favorites tab (0) when there are favorites, otherwise the menus tab (1);
            // the SelectedIndex setter reloads the list.
            this.SelectedIndex = (this.HasFavorites ? 0 : 1);
        }

        private void SetListViewSelectedIndex(string listViewName, int selectedIndex)
        {
            SearchTextBox searchTextBox = this.textBox;
            var listView = searchTextBox.Template.FindName(listViewName, searchTextBox) as ListView;
            // A list that is not in the template is skipped.
            if (listView == null)
            {
                return;
            }

            // -1 always passes this check and clears the selection; an index past the item count
            // is ignored rather than set.
            if (selectedIndex < listView.Items.Count)
            {
                listView.SelectedIndex = selectedIndex;
            }
        }

        private void PickerTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the tab's SelectionChanged as handled stops it from reaching selection
            // handlers further up the element tree.
            e.Handled = true;
        }

        private void CustomPopupLoaded(object sender, RoutedEventArgs e)
        {
            // The tab is reset each time the popup loads, and through SelectedIndex the list is
            // reloaded.
            SelectFirstVisibleTab();
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public void Dispose()
        {
            // Only the handlers are detached; the device reference is kept, so assigning a
            // different device subscribes again.
            if (ViewData != null)
            {
                ViewData.RequestValuesComplete -= OnViewDataRequestValuesComplete;
                ViewData.ConfigurationStateChanged -= OnViewDataConfigurationStateChanged;
            }
        }
    }
}
