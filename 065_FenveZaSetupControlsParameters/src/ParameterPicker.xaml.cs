using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Parameters.Properties;
using NLog;

namespace FenveZa.Setup.Controls.Parameters
{
    /// <summary>
    /// This class encapsulates an entire device and its associated parameters/menus
    /// </summary>
    public partial class ParameterPicker : INotifyPropertyChanged, IDisposable
    {
        #region Member Variables

        private ObservableCollection<KeyValuePair<string, IParameter>> _parameterCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
        private ObservableCollection<KeyValuePair<string, IParameter>> _searchParameterCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
        private KeyValuePair<string, IParameter> _selectedParameterPair;
        private IEnumerable<IParameter> _paramList;
        private string _chosenParameterString = string.Empty;
        private string _searchString;
        private string _logicErrorText = string.Empty;
        private int _selectedIndex;
        private bool _parameterValueSetFromSource;
        private bool _parameterValueChangedHandled;
        private IDevice _device;

        /// <summary>
        /// Lowest-level favourite list is also the logger; errors in handlers below are logged and
        /// swallowed rather than rethrown.
        /// </summary>
        private NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private IMenu _selectedMenuItem;
        private IEnumerable<IMenu> _menuList;

        private bool _searchListIsVisible;

        #endregion Member Variables

        #region Dependency Properties

        /// <summary>
        /// Favourite parameters shown on the first tab
        /// </summary>
        public static readonly DependencyProperty FavoriteParametersProperty = DependencyProperty.Register(
            "FavoriteParameters",
            typeof(IEnumerable<IParameter>),
            typeof(ParameterPicker),
            new PropertyMetadata(null, FavoriteParametersChanged));

        /// <summary>
        /// The selected parameter and its device
        /// </summary>
        public static readonly DependencyProperty ParameterValueProperty = DependencyProperty.Register(
            "ParameterValue",
            typeof(ParameterSelection),
            typeof(ParameterPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ParameterValueChanged));

        /// <summary>
        /// Whether the selected parameter is valid
        /// </summary>
        public static readonly DependencyProperty ParameterValidProperty = DependencyProperty.Register(
            "ParameterValid",
            typeof(bool),
            typeof(ParameterPicker),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Width of the text box
        /// </summary>
        public static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register(
            "TextBoxWidth",
            typeof(int),
            typeof(ParameterPicker),
            new PropertyMetadata(100));

        /// <summary>
        /// The device whose parameters are picked
        /// </summary>
        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register(
            "Device",
            typeof(IDevice),
            typeof(ParameterPicker),
            new PropertyMetadata(PropertyChangedCallback));

        #endregion Dependency Properties

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ParameterPicker()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void OnDeviceConfigurationStateChanged(ConfigurationState state)
        {
            // Menus are only read once the device reports AccessOk; menus whose name contains
            // "Empty" are left out of the menu list.
            if (state == ConfigurationState.AccessOk && Device != null)
            {
                MenuList = Device.Menus.Where(item => !item.Name.Contains("Empty"));
            }
        }

        private void OnDeviceRequestValuesComplete()
        {
            // One-shot handler: it detaches itself, so the collection is rebuilt after the first
            // completed value request only, until Device is assigned again.
            Device.RequestValuesComplete -= OnDeviceRequestValuesComplete;

            UpdateParameterCollection();
        }

        private void ListViewLoaded(object sender, RoutedEventArgs e)
        {
            if (Device != null)
            {
                Device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
                Device.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;
            }

            HideAdorner();
        }

        private void PickerControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloading detaches both device handlers but keeps Device; a later ListViewLoaded
            // re-attaches ConfigurationStateChanged only.
            Dispose();
        }

        /// <summary>
        /// Sets the popup isOpen property to false when user clicks on tabHeader control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabStackPanelMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The popup lives inside the text box template, so it can only be found through
                // Template.FindName with textBox as templated parent; before the template is
                // applied the lookup gives null and the failure is logged.
                var popup = (Popup)textBox.Template.FindName("CustomPopup", textBox);
                popup.IsOpen = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Sets the popup isOpen property to true when user clicks on textbox border.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BorderMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var popup = (Popup)textBox.Template.FindName("CustomPopup", textBox);
                popup.IsOpen = true;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Handles Selection of parameter from list. 
        /// Closes the popup when user makes selection from the collection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParamCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // MenuParameters shares this style, so picking a menu also arrives here; it
                // returns early to keep the popup open for choosing a parameter from that menu. An
                // emptied selection also keeps it open.
                if (((ListView)sender).SelectedItems.Count <= 0 || ((ListView)sender).Name.Equals("MenuParameters"))
                {
                    return;
                }

                var popup = (Popup)textBox.Template.FindName("CustomPopup", textBox);
                popup.IsOpen = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Handles Selection of parameter from list. 
        /// Closes the popup when user makes selection from the collection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchParamCollectionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (((ListView)sender).SelectedItems.Count <= 0)
                {
                    return;
                }

                SearchPopup.IsOpen = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Handles the search parameter to be selected by search string.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTbSearch(object sender, RoutedEventArgs e)
        {
            var searchTextBox = (SearchTextBox)sender;
            SearchString = searchTextBox.Text.Trim();
        }

        /// <summary>
        /// Handles event when user changes items in the drop down menu list.
        /// Refreshes the parameters to reflect the new menu from the selected
        /// drop down item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Relies on the SelectedItem binding having already pushed the new menu into
                // SelectedMenuItem before SelectionChanged is raised.
                if (SelectedMenuItem != null)
                {
                    IEnumerable<IParameter> moduleParameters = SelectedMenuItem.Parameters;
                    ParameterCollection = LoadListOfParameters(moduleParameters);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private static void ParameterValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ParameterPicker)d;

            // Set while this picker writes ParameterValue itself, so its own write is not reloaded
            // as if it came from the source.
            if (picker.ParameterValueChangedHandled)
            {
                return;
            }

            var selection = (ParameterSelection)e.NewValue;

            // Bindings in the XAML target this control's own properties; the picker only becomes
            // its own DataContext if no parent has supplied one.
            if (picker.DataContext == null)
            {
                picker.DataContext = picker;
            }

            // A null selection leaves the current choice shown; clearing goes through
            // RemoveParameter instead.
            if (selection != null)
            {
                picker.SetParameterFromSource(selection);
            }
        }

        /// <summary>
        /// This method is called when the Favorite Parameter property gets changed.
        /// In the case of this method being called will be when the parameter property changes and the document is updated.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void FavoriteParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ParameterPicker)d;
            var newParameterList = (IEnumerable<IParameter>)e.NewValue;
            var oldParameterList = (IEnumerable<IParameter>)e.OldValue;
            
            if (picker.DataContext == null)
            {
                picker.DataContext = picker;
            }

            // ParamList mirrors the favourites; the collection is rebuilt for whichever tab is
            // current.
            picker.ParamList = newParameterList;
            picker.UpdateParameterCollection();

            // Only re-checks the selection when it came from the previous favourites list, so a
            // selection made from a menu is left alone.
            if (oldParameterList != null)
            {
                if (oldParameterList.Contains(picker.SelectedParameterPair.Value))
                {
                    picker.ValidateSelectedFavourite();
                }
            }
        }

        /// <summary>
        /// If we have favourites defined, check the selected parameter exists in the list
        /// If it doesn't then select the first one
        /// </summary>
        private void ValidateSelectedFavourite()
        {
            // Falls back to the first favourite; assigning the pair also writes ParameterValue
            // unless a source update is in progress.
            if (FavoriteParameters != null && FavoriteParameters.Count() != 0)
            {
                if (!FavoriteParameters.Contains(SelectedParameterPair.Value))
                {
                    var parameterValue = FavoriteParameters.First();
                    SelectedParameterPair = new KeyValuePair<string, IParameter>(GetParameterDisplayText(parameterValue), parameterValue);
                }
            }
        }

        private void UpdateParameterCollection()
        {
            ParameterCollection = LoadCollection();
        }

        private void PickerTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ListView selections bubble through the tab control as the same routed event; marking
            // it handled stops them and tab changes from travelling further up.
            e.Handled = true;
        }

        private void CustomPopupLoaded(object sender, RoutedEventArgs e)
        {
            // The Favourites tab is collapsed when there are none, so the popup opens on the first
            // tab that is visible.
            SelectFirstVisibleTab();
        }

        private static void PropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Forwards the dependency property into the Device property, which holds its own field
            // and event subscriptions. A null new value is ignored, so clearing the bound device
            // keeps the previous one.
            var picker = d as ParameterPicker;
            if (null != picker)
            {
                var newDevice = e.NewValue as IDevice;
                if (null != newDevice)
                {
                    picker.Device = newDevice;
                }
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets/sets the current device
        /// </summary>
        public IDevice Device
        {
            get
            {
                return _device;
            }

            set
            {
                if (_device != value)
                {
                    // Handlers come off the old device before the field is replaced, so events
                    // from it no longer reach this picker.
                    if (_device != null)
                    {
                        _device.RequestValuesComplete -= OnDeviceRequestValuesComplete;
                        _device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
                    }

                    _device = value;

                    if (_device != null)
                    {
                        _device.RequestValuesComplete += OnDeviceRequestValuesComplete;
                        _device.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;
                    }

                    RaisePropertyChanged("Device");
                }

                // Runs even when the same device is assigned again, which refreshes the list.
                UpdateParameterCollection();
            }
        }

        /// <summary>
        /// Used to set TextBoxWidth defaults to 100, test changes at runtime to alter size
        /// </summary>
        [Category("Custom")]
        public int TextBoxWidth
        {
            get
            {
                return (int)GetValue(TextBoxWidthProperty);
            }

            set
            {
                SetValue(TextBoxWidthProperty, value);
            }
        }

        /// <summary>
        /// Used to set the ParameterValue (SelectedParameter)
        /// </summary>
        [Category("Custom")]
        public ParameterSelection ParameterValue
        {
            get
            {
                return (ParameterSelection)GetValue(ParameterValueProperty);
            }

            set
            {
                SetValue(ParameterValueProperty, value);
            }
        }

        /// <summary>
        /// Shows whether or not the parameter is valid to the logic definition
        /// </summary>
        [Category("Custom")]
        public bool ParameterValid
        {
            get
            {
                return (bool)GetValue(ParameterValidProperty);
            }

            set
            {
                SetValue(ParameterValidProperty, value);
            }
        }

        /// <summary>
        /// Gets/sets the parameter list to be displayed on the Favorite Parameters tab
        /// </summary>
        [Category("Custom")]
        public IEnumerable<IParameter> FavoriteParameters
        {
            get
            {
                return (IEnumerable<IParameter>)GetValue(FavoriteParametersProperty);
            }

            set
            {
                SetValue(FavoriteParametersProperty, value);
            }
        }

        /// <summary>
        /// Method to fill the Search Collection with filter text typed by the user
        /// </summary>
        private void LoadSearchParametersCollection()
        {
            // Every path assigns a collection, never null, because SearchListIsVisible reads its
            // Count.
            var searchCollection = new ObservableCollection<KeyValuePair<string, IParameter>>();
            if (Device == null)
            {
                SearchParameterCollection = searchCollection;
                return;
            }

            try
            {
                if (!string.IsNullOrEmpty(SearchString))
                {
                    // Checked in order: a whole number searches by number, then a menu.parameter
                    // form, then a name prefix. For example "12" gives Number==12, "3.05" gives
                    // MenuParameter==3.05, "Spe" gives StartName==Spe.
                    var isNumber = int.TryParse(SearchString, out int _);
                    if (isNumber)
                    {
                        searchCollection = LoadListOfParameters(Device.ParameterSearch($"Number=={SearchString}"));
                    }
                    else
                    {
                        // AllowDecimalPoint alone rejects signs, spaces and group separators, and
                        // the invariant culture accepts only '.', so such text falls through to
                        // the name search.
                        var isMenuParameter = decimal.TryParse(SearchString, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out decimal _);
                        if (isMenuParameter)
                        {
                            searchCollection = LoadListOfParameters(Device.ParameterSearch($"MenuParameter=={SearchString}"));
                        }
                        else
                        {
                            searchCollection = LoadListOfParameters(Device.ParameterSearch($"StartName=={SearchString}"));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // A failed search leaves the result empty, which closes the search popup.
                Logger.Error(exception);
            }

            SearchParameterCollection = searchCollection;
        }

        /// <summary>
        /// Method to create the drop down parameter collection
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<KeyValuePair<string, IParameter>> LoadCollection()
        {
            var moduleParams = new ObservableCollection<KeyValuePair<string, IParameter>>();

            // Without a device both tabs show nothing, favourites included.
            if (Device == null)
            {
                return moduleParams;
            }

            try
            {
                // Index 0 is Favourites and 1 is Menus; any other index yields an empty list.
                if (SelectedIndex == 0)
                {
                    moduleParams = LoadListOfParameters(ParamList);
                }
                else if (SelectedIndex == 1)
                {
                    if (Device.Menus.Count() > 0 && SelectedMenuItem != null)
                    {
                        var moduleParameters = SelectedMenuItem.Parameters;

                        moduleParams = LoadListOfParameters(moduleParameters);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }

            return moduleParams;
        }

        /// <summary>
        /// Loads all the ListOfParameters collection data into a local collection, sorts by Identifier 
        /// so that the list appears numerically, returns the collection for binding.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private ObservableCollection<KeyValuePair<string, IParameter>> LoadListOfParameters(IEnumerable<IParameter> parameters)
        {
            var newParameters = new ObservableCollection<KeyValuePair<string, IParameter>>();
            try
            {
                if (parameters != null)
                {
                    // Sorted by Identifier and filtered to visible parameters; if enumeration
                    // throws part way, the items added so far are still returned.
                    foreach (IParameter parameter in parameters.OrderBy(p => p.Identifier))
                    {
                        if (parameter.Visible)
                        {
                            newParameters.Add(new KeyValuePair<string, IParameter>(GetParameterDisplayText(parameter), parameter));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }

            return newParameters;
        }

        private static string GetParameterDisplayText(IParameter parameter)
        {
            // Identifier in brackets followed by the caption; this string is the pair key the
            // lists show through DisplayMemberPath.
            return $"({parameter.Identifier}) {parameter.Caption}";
        }

        private void HideAdorner()
        {
        }

        private void RemoveParameter(object sender, RoutedEventArgs e)
        {
            // List selections are cleared first; an emptied selection does not close the popup,
            // and index 0 on MenuParameters reselects the first menu.
            SetListViewSelectedIndex("FavParamCollection", -1);
            SetListViewSelectedIndex("MenuListParameters", -1);
            SetListViewSelectedIndex("MenuParameters", 0);

            // The pair setter shows the unselected label when the parameter has menu 0 and number
            // 0, and writes the selection back as ParameterValue.
            var paramDef = Device[0, 0];
            SelectedParameterPair = new KeyValuePair<string, IParameter>(string.Empty, paramDef);

            SelectFirstVisibleTab();
        }

        private void SelectFirstVisibleTab()
        {
            SelectedIndex = HasFavorites ? 0 : 1;
        }

        private void SetListViewSelectedIndex(string listViewName, int selectedIndex)
        {
            // The lists are template parts of the text box, so they are found the same way as the
            // popup; before the template exists this does nothing.
            var listView = textBox.Template.FindName(listViewName, textBox) as ListView;
            
            if (listView == null)
            {
                return;
            }

            // Only indexes below the item count are applied; -1 always passes.
            if (selectedIndex < listView.Items.Count)
            {
                listView.SelectedIndex = selectedIndex;
            }
        }

        #region Parameter Value

        /// <summary>
        /// Gets whether or not the parameter value is currently being set by this picker
        /// </summary>
        public bool ParameterValueChangedHandled
        {
            get { return _parameterValueChangedHandled; }
        }

        /// <summary>
        /// Gets/sets the error text shown when a parameter is selected that is not valid for the current logic block
        /// </summary>
        public string LogicErrorText
        {
            get
            {
                return _logicErrorText;
            }

            set
            {
                _logicErrorText = value;
                RaisePropertyChanged("LogicErrorText");
            }
        }

        #endregion

        #region MenusProperty

        /// <summary>
        /// Gets/sets the selected menu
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

        #endregion

        #region Value From Source

        /// <summary>
        /// Sets the parameter value from the source
        /// </summary>
        /// <param name="parameterValue">The paramter that will be set from the source</param>
        public void SetParameterFromSource(ParameterSelection parameterValue)
        {
            try
            {
                // The source's device replaces the current one before the menu list is rebuilt, so
                // the lookup below uses the new device.
                Device = parameterValue.ViewData;
                if (Device.Menus != null)
                {
                    MenuList = Device.Menus.Where(item => !item.Name.Contains("Empty"));
                }
                else
                {
                    MenuList = new List<IMenu>();
                }

                LogicErrorText = string.Empty;
                // Suppresses the write back to ParameterValue while the selection is taken from
                // the source.
                _parameterValueSetFromSource = true;

                var paramDef = Device[parameterValue.ParameterNumber.Menu, parameterValue.ParameterNumber.Parameter];

                // A parameter number the device does not resolve leaves the previous selection in
                // place.
                if (paramDef != null)
                {
                    SelectedParameterPair = new KeyValuePair<string, IParameter>(GetParameterDisplayText(paramDef), paramDef);
                    
                }

                _parameterValueSetFromSource = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        #endregion

        #region Pair Property

        /// <summary>
        /// Gets/sets the Current KeyValuePair for this Picker
        /// </summary>
        public KeyValuePair<string, IParameter> SelectedParameterPair
        {
            get
            {
                return _selectedParameterPair;
            }

            set
            {
                _selectedParameterPair = value;
                RaisePropertyChanged("SelectedParameterPair");
                // Menu 0, number 0 shows the unselected label instead of the key. Value must be
                // non-null here, so every assigned pair needs a parameter.
                ChosenParameterString = _selectedParameterPair.Value.MenuNumber == 0 && _selectedParameterPair.Value.Number == 0 ? SR.ParameterPicker_UnselectedLabel : _selectedParameterPair.Key;
                if (!_parameterValueSetFromSource)
                {
                    // The flag makes ParameterValueChanged ignore this write; a new
                    // ParameterSelection is built each time with the current Device.
                    _parameterValueChangedHandled = true;
                    ParameterValue = new ParameterSelection(new ParameterNumber(_selectedParameterPair.Value.MenuNumber, _selectedParameterPair.Value.Number), Device);
                    _parameterValueChangedHandled = false;
                }
            }
        }
        #endregion

        #region SearchString

        /// <summary>
        /// Gets/sets the search to be performed on the device
        /// </summary>
        public string SearchString
        {
            get
            {
                return _searchString;
            }

            set
            {
                _searchString = value;
                RaisePropertyChanged("SearchString");
                // The text box updates on every keystroke, so a device search runs per character
                // typed.
                LoadSearchParametersCollection();
            }
        }
        #endregion

        #region ParameterCollection
        /// <summary>
        /// Gets/sets the Collection which contains all of the parameters for each of the sub-collections
        /// </summary>
        public ObservableCollection<KeyValuePair<string, IParameter>> ParameterCollection
        {
            get
            {
                return _parameterCollection;
            }

            set
            {
                _parameterCollection = value;
                RaisePropertyChanged("ParameterCollection");
            }
        }

        /// <summary>
        /// Gets/sets the Collection which contains all of the search results
        /// </summary>
        public ObservableCollection<KeyValuePair<string, IParameter>> SearchParameterCollection
        {
            get
            {
                return _searchParameterCollection;
            }

            set
            {
                // Visibility is derived from the result count, so it is raised together with the
                // collection.
                _searchParameterCollection = value;
                RaisePropertyChanged("SearchParameterCollection");
                RaisePropertyChanged("SearchListIsVisible");
            }
        }


        /// <summary>
        /// Gets/sets if the search results listview is visible
        /// </summary>
        public bool SearchListIsVisible
        {
            get
            {
                // Recomputed from the result count on every read; a value stored through the
                // setter lasts only until the next get.
                return _searchListIsVisible = _searchParameterCollection.Count > 0;
            }

            set
            {
                _searchListIsVisible = value;
                RaisePropertyChanged("SearchListIsVisible");
            }
        }
        #endregion 

        #region SelectionIndex
        /// <summary>
        /// Gets/sets the Index of the TabControl
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }

            set
            {
                _selectedIndex = value;
                // Both tabs bind the same ParameterCollection, so changing tab swaps its contents
                // before the index change is announced.
                ParameterCollection = LoadCollection();

                RaisePropertyChanged("SelectedIndex");
            }
        }

        #endregion

        #region MenuNumberCollection

        /// <summary>
        /// Gets/sets the list of favourite parameters
        /// </summary>
        public IEnumerable<FenveZa.Parameters.IParameter> ParamList
        {
            get
            {
                return _paramList;
            }

            set
            {
                _paramList = value;
                RaisePropertyChanged("ParamList");
                // HasFavorites is derived from ParamList and drives the Favourites tab visibility.
                RaisePropertyChanged("HasFavorites");
            }
        }

        /// <summary>
        /// Gets if the Parameter Picker has favorites
        /// </summary>
        public bool HasFavorites =>
            _paramList != null && _paramList.Any();

        #endregion

        #region ChosenParameterKey
        /// <summary>
        /// Gets/sets the Key of the Chosen Parameter
        /// </summary>
        public string ChosenParameterString
        {
            get
            {
                return _chosenParameterString;
            }

            set
            {
                _chosenParameterString = value;
                RaisePropertyChanged("ChosenParameterString");
                RaisePropertyChanged("IsRemoveParameterVisible");
            }
        }

        /// <summary>
        /// Visibility of the RemoveParameter button
        /// </summary>
        public bool IsRemoveParameterVisible =>
            !ChosenParameterString.Trim().Equals(string.Empty);

        /// <summary>
        /// Gets/Sets the RemoveParameter command
        /// </summary>
        public ICommand RemoveParameterCommand
        {
            get; private set;
        }
        #endregion

        #region Menu List
        /// <summary>
        /// Gets/sets the List of Menus for the Menu Collection
        /// </summary>
        public IEnumerable<IMenu> MenuList
        {
            get
            {
                return _menuList;
            }

            set
            {
                _menuList = value;
                RaisePropertyChanged("MenuList");
            }
        }
        #endregion

        #endregion Properties

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">Name of the property that changed</param>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Implementation

        #region IDisposable Members
        /// <summary>
        /// Disposes of the object
        /// </summary>
        public void Dispose()
        {
            // Only detaches the device handlers; Device itself stays assigned.
            if (Device != null)
            {
                Device.RequestValuesComplete -= OnDeviceRequestValuesComplete;
                Device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
            }
        }
        #endregion
    }
}
