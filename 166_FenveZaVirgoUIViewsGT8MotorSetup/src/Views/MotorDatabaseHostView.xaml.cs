/*
 * Hosts several motor DataGrids, one per motor type, and shows the grid for the view model's
 * current motor type with a user-chosen set of columns that is kept in user settings for each
 * type. The constructor restores six "Name=1;Name=0;" strings, copies each grid's columns as
 * defined in markup, and hooks item changes so visible grids get their columns rebuilt. When the
 * data context or its motor type changes, GridGenerateColumns reads CurrentDataGrid, whose getter
 * also sets the shared fields _columns, _currentSelectedMotorType and _motorsColumns, then builds
 * a header context menu from them and calls ReloadColumns. Checking or unchecking a menu item
 * stores the flag, reserializes it through UpdateColumnList, saves all settings and rebuilds the
 * columns. Row handlers grey out and block editing of read-only motors and flag edited ones.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Views
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;

    using FenveZa.ActivityShell.Application.Settings;
    using FenveZa.Core;
    using FenveZa.UICommon.WPFCustomControls;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

    using NLog;

    using LoggerWrapper = FenveZa.Common.LoggerWrapper;

    /// <summary>
    /// Provides a host for the user interface to browse the motor database.
    /// </summary>
    public partial class MotorDatabaseHostView : UserControl
    {
        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Asynchronous column list
        /// </summary>
        private readonly List<DataGridColumn> _columnsAsync = new List<DataGridColumn>();

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// RPM column list
        /// </summary>
        private readonly List<DataGridColumn> _columnsRPM = new List<DataGridColumn>();

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// RPMNe column list
        /// </summary>
        private readonly List<DataGridColumn> _columnsRPMNe;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Servo column list
        /// </summary>
        private readonly List<DataGridColumn> _columnsServo = new List<DataGridColumn>();

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Elevator column list
        /// </summary>
        private readonly List<DataGridColumn> _columnsElevator = new List<DataGridColumn>();

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Elevator NA column list
        /// </summary>
        private readonly List<DataGridColumn> _columnsElevatorNA = new List<DataGridColumn>();

        /// <summary>
        /// Column list of the current motor type; CurrentDataGrid points it at one of the per-type
        /// lists (the same list object, not a copy), and ReloadColumns and GridGenerateColumns read
        /// from it.
        /// </summary>
        private List<DataGridColumn> _columns = new List<DataGridColumn>();

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Defines logger object.
        /// </summary>
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used by the constructor's outer catch, while the collection-changed handler logs through
        /// Log instead.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A ContextMenu variable 
        /// </summary>
        private ContextMenu _gridHeaderContextMenu;

        /// <summary>
        /// A dictionary to contain motor selected columns details
        /// </summary>
        private Dictionary<string, bool> _motorsColumns;

        /// <summary>
        /// View model taken from the latest data context; null when the context is of another type,
        /// in which case CurrentDataGrid matches no grid.
        /// </summary>
        private MotorDatabaseHostViewModel _dataContext;

        /// <summary>
        /// Flag indicate ignore event
        /// </summary>
        private bool _ignoreEvent;

        /// <summary>
        /// A MotorType variable
        /// </summary>
        private MotorType _currentSelectedMotorType;

        /// <summary>
        /// Serialized column choices for each motor type, as "Name=1;" for a shown column and
        /// "Name=0;" for a hidden one; filled by RestoreSettings, rewritten by UpdateColumnList and
        /// written to settings by SaveSettings.
        /// </summary>
        private string _asynchronousColumns = string.Empty;
        private string _servoColumns = string.Empty;
        private string _rpmColumns = string.Empty;
        private string _rpmneColumns = string.Empty;
        private string _elevatorColumns = string.Empty;
        private string _elevatorNAColumns = string.Empty;

        /// <summary>
        /// Default choice for asynchronous motors; each name is compared with column headers, and 1
        /// means the column starts checked in the header menu.
        /// </summary>
        private const string DefaultAsynchronousColumns = "Custom=1;" + "Model=1;" + "Poles=1;" + "Speed (rpm)=1;" + "Series=0;" + "Frame Size=0;" + "Current (A)=1;" + "Start Current (A)=0;" + "No Load Current (A)=0;" + "Voltage (V)=1;" + "Power (kW)=1;" + "Length=0;" + "Torque (Nm)=0;" + "Start Torque (Nm)=0;" + "Phase=0;" + "Frequency (Hz)=1;" + "Power Factor=0;" + " Efficiency=0;";

        /// <summary>
        /// Default choice for servo motors, in the same "Name=flag;" form; this string has no
        /// trailing semicolon, which GetDict tolerates because it also splits on '='.
        /// </summary>
        private const string DefaultServoColumns = "Custom=1;" + "Model=1;" + "Poles=1;" + "Speed (rpm)=1;" + "Series=0;" + "Frame Size=0;" + "Current (A)=1;" + "Voltage (V)=1;" + "Power (kW)=1;" + "Length=0;" + "Torque (Nm)=0;" + "Stall Current (A)=0;" + "Kt=1;" + "Ke=1;" + "Stator Resistance=0;" + "Ld=0";

        private const string DefaultRpmColumns = "Custom=1;" + "Model=1;" + "Poles=1;" + "Speed (rpm)=1;" + "Series=0;" + "Frame Size=0;" + "Current (A)=1;" + "Voltage (V)=1;" + "Power (kW)=1;" + "Length=0;" + "Torque (Nm)=0;" + "Maximum current=0;" + "Phase=0;" + "Frequency (Hz)=1;" + "Power Factor=0;" + "Efficiency=0;" + "Inertia=0;" + "Maximum torque=0;" + "IE Class=0;";

        /// <summary>
        /// Default for motors of the RPMNoEnc type; its content matches DefaultRpmColumns.
        /// </summary>
        private const string DefaultRpmNeColumns = "Custom=1;" + "Model=1;" + "Poles=1;" + "Speed (rpm)=1;" + "Series=0;" + "Frame Size=0;" + "Current (A)=1;" + "Voltage (V)=1;" + "Power (kW)=1;" + "Length=0;" + "Torque (Nm)=0;" + "Maximum current=0;" + "Phase=0;" + "Frequency (Hz)=1;" + "Power Factor=0;" + "Efficiency=0;" + "Inertia=0;" + "Maximum torque=0;" + "IE Class=0;";

        /// <summary>
        /// Default for elevator motors, also used for ElevatorNA by RegisterSettings and
        /// RestoreSettings; "Torque (Nm)" appears twice, and GetDict keeps the later flag, so it
        /// reads as 1.
        /// </summary>
        private const string DefaultElevatorColumns = "Custom=1;" + "Model=1;" + "Poles=1;" + "Speed (m/s)=1;" + "Series=0;" + "Frame Size=0;" + "Current (A)=1;" + "Accel current=1;" + "Current Limit %=1;" + "Voltage (V)=1;" + "Power (kW)=1;" + "Length=0;" + "Torque (Nm)=0;" + "Torque (Nm)=1;" + "Maximum Torque=0;" + "Phase=0;" + "Frequency (Hz)=0;";
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorDatabaseHostView"/> class.
        /// </summary>
        public MotorDatabaseHostView()
        {
            // Any exception during setup is logged as a warning and swallowed, so the control is
            // still created, possibly without settings or column lists.
            try
            {
                this.DataContextChanged += this.OnDataContextChanged;
                // Imports must be satisfied before RestoreSettings runs, because that method reads
                // and registers through the imported UserSettings property.
                IoC.SatisfyImports(this);

                using (new WaitCursor())
                {
                    // InitializeComponent creates DataBaseMotorGrid and its child grids, which the
                    // loop below needs; the column dictionary starts empty until CurrentDataGrid
                    // fills it.
                    this.InitializeComponent();
                    this._motorsColumns = new Dictionary<string, bool>();

                    //Register user settings in the user settings manager
                    this.RestoreSettings();

                    // Only DataGrid children are handled; each gets the right-click hook that
                    // attaches the header menu, and its markup columns are copied so they can be
                    // re-added after ReloadColumns clears the grid.
                    foreach (object item in this.DataBaseMotorGrid.Children)
                    {
                        var grid = item as System.Windows.Controls.DataGrid;
                        if (grid != null)
                        {
                            grid.MouseRightButtonDown += this.GridMouseRightButtonDown;
                            if (grid.Name == "AsynchronousMotorGrid")
                            {
                                this._columnsAsync = new List<DataGridColumn>(grid.Columns);
                            }
                            else if (grid.Name == "ServoMotorGrid")
                            {
                                this._columnsServo = new List<DataGridColumn>(grid.Columns);
                            }
                            else if (grid.Name == "RPMMotorGrid")
                            {
                                this._columnsRPM = new List<DataGridColumn>(grid.Columns);
                            }
                            else if (grid.Name == "ElevatorMotorGrid")
                            {
                                this._columnsElevator = new List<DataGridColumn>(grid.Columns);
                            }
                            else if (grid.Name == "ElevatorMotorNAGrid")
                            {
                                this._columnsElevatorNA = new List<DataGridColumn>(grid.Columns);
                            }
                            else
                            {
                                // Any DataGrid whose name is not one of the five above is treated
                                // as the RPMNoEnc grid, so its columns go to _columnsRPMNe.
                                this._columnsRPMNe = new List<DataGridColumn>(grid.Columns);
                            }

                            // Fires when a grid's item view changes, for example after filtering
                            // or a new item source, and rebuilds the columns of every visible
                            // grid, not only the one that raised it.
                            CollectionViewSource.GetDefaultView(grid.Items).CollectionChanged += (sender, args) =>
                            {
                                using (new WaitCursor())
                                {
                                    // Items.Refresh and ReloadColumns below can raise this same
                                    // event again; the flag turns those nested calls into no-ops
                                    // so the handler does not recurse.
                                    if (this._ignoreEvent)
                                    {
                                        return;
                                    }

                                    this._ignoreEvent = true;

                                    try
                                    {
                                        foreach (
                                     object child in this.DataBaseMotorGrid.Children)
                                        {
                                            var motorGrid = child as DataGrid;
                                            if (motorGrid != null && motorGrid.IsVisible)
                                            {
                                                // Sorting is cleared before the refresh so no column
                                                // keeps a sort arrow for an order that no longer
                                                // applies.
                                                foreach (System.Windows.Controls.DataGridColumn column in motorGrid.Columns)
                                                {
                                                    column.SortDirection = null;
                                                }

                                                motorGrid.Items.Refresh();
                                                // ReloadColumns uses _columns and the header menu of
                                                // the current motor type, so a visible grid is
                                                // rebuilt from that state.
                                                this.ReloadColumns(motorGrid);

                                             
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.Trace(ex.Message);
                                    }

                                    // Reset after the catch, so the handler runs again on the next
                                    // change even when a reload failed.
                                    this._ignoreEvent = false;
                                }
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, ex.Message);                
            }
        }
        #endregion

        /// <summary>
        /// Data context changed handler.
        /// </summary>
        /// <param name="sender">
        /// Sender parameter.
        /// </param> 
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model is kept for CurrentDataGrid, which compares its VMMotorType with the
            // grid names.
            this._dataContext = e.NewValue as MotorDatabaseHostViewModel;
            if (this._dataContext != null)
            {
                // Each new view model gets its own handler, so a motor type change rebuilds the
                // header menu and columns for the grid of the new type.
                this._dataContext.MotorTypeChanged += (o2, e2) =>
                {
                    this.GridGenerateColumns();
                };
            }
            
            // Also runs for a null or foreign context; CurrentDataGrid then selects nothing, and
            // the previous column list and motor type stay in use.
            this.GridGenerateColumns();
        }
        /// <summary>
        /// Called when [left button up].
        /// It sets the selected motor of the view model to the selected grid item.
        /// </summary>
        /// <param name="sender">
        /// DataGrid object.
        /// </param>
        /// <param name="e">
        /// A mouse button event argument.
        /// </param>
        private void MotorGridMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var motorGrid = sender as DataGrid;
            if (motorGrid != null)
            {
                // The selection is pushed to the view model only when the grid's context is the
                // host view model; a selected item that is not an IMotor sets SelectedMotor to
                // null.
                var mdhvm = motorGrid.DataContext as MotorDatabaseHostViewModel;
                if (mdhvm != null)
                {
                    mdhvm.SelectedMotor = motorGrid.SelectedItem as IMotor;
                }
            }
        }

        private void MotorGridBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var selectedGridItem = e.Row.Item as IMotor;
            // Rows whose item is not an IMotor are treated as read-only, so editing them is always
            // cancelled.
            if (selectedGridItem == null || selectedGridItem.IsReadOnly)
            {
                e.Cancel = true;
            }
        }

        private void MotorGridLoadingRow(object sender, DataGridRowEventArgs e)
        {
            using (new WaitCursor())
            {
                var motor = e.Row.Item as IMotor;
                // Foreground colour follows the same read-only rule used for editing, so greyed
                // rows are exactly the rows that cannot be edited.
                if (motor == null || motor.IsReadOnly)
                {
                    e.Row.Foreground = SystemColors.GrayTextBrush;
                }
                else
                {
                    e.Row.Foreground = SystemColors.WindowTextBrush;
                }
            }
        }

        private void MotorGridCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var motor = e.Row.Item as IMotor;
            if (motor != null && !motor.IsReadOnly)
            {
                // Marks the motor as changed when a cell edit ends, whether it was committed or
                // cancelled; read-only motors are never flagged.
                motor.IsEdited = true;
            }
        }

        /// <summary>
        /// Marking the event handled stops it from bubbling to parent elements.
        /// </summary>
        private void GridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //When ItemsSource has changed (virtually DataBinding) the SelectionChanged event is raised, so do nothing
            e.Handled = true;
        }

        /// <summary>
        /// Gets the current data grid.
        /// </summary>
        private DataGrid CurrentDataGrid
        {
            get
            {
                // Starts as a throwaway grid, but each pass of the loop overwrites it; if no child
                // matches, the value returned is the last child cast to DataGrid, which is null
                // when that child is not a grid.
                var dataGrid = new DataGrid();
                foreach (var dg in this.DataBaseMotorGrid.Children)
                {
                    // A grid is chosen only when both its name and the view model's motor type
                    // match; the match also points _columns at that type's list and records the
                    // type for saving.
                    dataGrid = dg as DataGrid;
                    if (dataGrid != null && this._dataContext != null)
                    {
                        if (dataGrid.Name == "AsynchronousMotorGrid" && this._dataContext.VMMotorType == MotorType.Asynchronous)
                        {
                            this._columns = this._columnsAsync;
                            this._currentSelectedMotorType = MotorType.Asynchronous;
                            break;
                        }

                        if (dataGrid.Name == "ServoMotorGrid" && this._dataContext.VMMotorType == MotorType.Servo)
                        {
                            this._columns = this._columnsServo;
                            this._currentSelectedMotorType = MotorType.Servo;
                            break;
                        }

                        if (dataGrid.Name == "RPMMotorGrid" && this._dataContext.VMMotorType == MotorType.RPM)
                        {
                            this._columns = this._columnsRPM;
                            this._currentSelectedMotorType = MotorType.RPM;
                            break;
                        }

                        if (dataGrid.Name == "RPMNeMotorGrid" && this._dataContext.VMMotorType == MotorType.RPMNoEnc)
                        {
                            this._columns = this._columnsRPMNe;
                            this._currentSelectedMotorType = MotorType.RPMNoEnc;
                            break;
                        }

                        if (dataGrid.Name == "ElevatorMotorGrid" && this._dataContext.VMMotorType == MotorType.Elevator)
                        {
                            this._columns = this._columnsElevator;
                            this._currentSelectedMotorType = MotorType.Elevator;
                            break;
                        }

                        if (dataGrid.Name == "ElevatorMotorNAGrid" && this._dataContext.VMMotorType == MotorType.ElevatorNA)
                        {
                            this._columns = this._columnsElevatorNA;
                            this._currentSelectedMotorType = MotorType.ElevatorNA;
                            break;
                        }
                    }
                }

                try
                {
                    // Reloads the saved flags for the chosen type on every read, so _motorsColumns
                    // always reflects the stored string, not pending edits; a parse failure in
                    // GetDict is logged and leaves the previous dictionary in place.
                    this._motorsColumns = this.ReadMotorsColumns(this._currentSelectedMotorType);
                }
                catch (Exception ex)
                {
                    LoggerWrapper.Log.Error(ex.ToString);
                }

                return dataGrid;
            }
        }

        /// <summary>
        /// Reloads the columns of the grid.
        /// </summary>
        /// <param name="dataGrid">DataGrid object</param>
        private void ReloadColumns(DataGrid dataGrid)
        {
            // An empty grid keeps its current columns; they are rebuilt only once the grid has
            // items, which the collection-changed handler then triggers.
            if (dataGrid == null || dataGrid.Items.Count <= 0)
            {
                return;
            }

            // Columns are rebuilt from scratch in a fixed order: Custom first, then Model, then
            // the checked menu items in menu order, which follows the order of _columns.
            dataGrid.Columns.Clear();

            // Custom Column
            var customColumn =
                this._columns.FirstOrDefault(column => column.Header.ToString() == SR.CustomCol);
            // Custom and Model are always shown when present in the list, since they never appear
            // in the header menu.
            if (customColumn != null && !dataGrid.Columns.Contains(customColumn))
            {
                dataGrid.Columns.Add(customColumn);
            }

            // Model Column
            var modelColumn = this._columns.FirstOrDefault(column => column.Header.ToString() == SR.Model);
            if (modelColumn != null && !dataGrid.Columns.Contains(modelColumn))
            {
                dataGrid.Columns.Add(modelColumn);
            }

            // other columns
            var headerItems = new List<MenuItem>();
            headerItems.Clear();
            // Requires _gridHeaderContextMenu to exist, so GridGenerateColumns must have run
            // before any call that reaches this line.
            headerItems.AddRange(from MenuItem mItem in this._gridHeaderContextMenu.Items where mItem.IsChecked select mItem);

            // add the checked columns
            foreach (MenuItem columnItem in headerItems)
            {
                var item = columnItem;
                // Columns are matched to menu items by header text; the break stops at the first
                // column already present, so at most one new column is added per item.
                foreach (var col in this._columns.Where(column => column.Header.ToString() == item.Header.ToString()))
                {
                    if (dataGrid.Columns.Contains(col))
                    {
                        break;
                    }

                    dataGrid.Columns.Add(col);
                }
            }
        }
        
        /// <summary>
        /// Saves the is check state.
        /// </summary>
        /// <param name="sender">
        /// The sender.MenuItem object
        /// </param>
        /// <param name="dataGrid">DataGrid object</param>
        /// <param name="newState">Column state</param>
        private void SaveIsCheckState(object sender, DataGrid dataGrid, bool newState)
        {
            var mItem = sender as MenuItem;

            // Flags are stored only when the grid is bound to the host view model, which also
            // skips the getter's placeholder grid whose context is unset.
            if (dataGrid.DataContext is MotorDatabaseHostViewModel)
            {
                if (mItem != null)
                {
                    // The key is the exact header text, while GridGenerateColumns matches keys
                    // ignoring case, so a saved key with other casing stays and a new key is added
                    // beside it.
                    this._motorsColumns[mItem.Header.ToString()] = newState;
                }

                // The whole dictionary is reserialized into the string of the current motor type
                // and all settings are saved at once.
                this.UpdateColumnList(this._motorsColumns, this._currentSelectedMotorType);
            }
        }

        /// <summary>
        /// Generates the grid columns.
        /// </summary>
        private void GridGenerateColumns()
        {
            using (new WaitCursor())
            {
                // A fresh menu is built on each call, and GridMouseRightButtonDown attaches
                // whichever menu is current when a header is right-clicked.
                this._gridHeaderContextMenu = new ContextMenu();

                // The getter must run before the loop, because it sets _columns and
                // _motorsColumns, which the loop reads.
                DataGrid dataGrid = this.CurrentDataGrid;

                //Generate header context items                
                foreach (DataGridColumn column in this._columns)
                {
                    var columnMenuItem = new MenuItem
                    {
                        Header = column.Header,
                    };

                    // Do not add the Custom and Model columns to the menu as they are not changeable on the Grid
                    if (columnMenuItem.Header.ToString() != SR.Model && columnMenuItem.Header.ToString() != SR.CustomCol)
                    {
                        // A column whose header is not in the saved string stays unchecked, so
                        // ReloadColumns hides it; for example "Series=0" and a missing name both
                        // give a hidden column.
                        if (this._dataContext != null)
                        {
                            foreach (KeyValuePair<string, bool> v in this._motorsColumns)
                            {
                                // Keys and headers are compared case-insensitively, and only the
                                // first matching entry sets the check mark.
                                if (column.Header.ToString() != SR.Model && column.Header.ToString().ToLower() == v.Key.ToLower())
                                {
                                    columnMenuItem.IsChecked = v.Value;
                                    break;
                                }
                            }
                        }

                        // Attach Event Handler
                        columnMenuItem.Click += this.MenuItemClick;
                        // Setting IsChecked here, before these handlers are attached, does not
                        // save or reload; only later changes of the check state do.
                        columnMenuItem.Checked += this.MenuItemChecked;
                        columnMenuItem.Unchecked += this.MenuItemUnchecked;

                        // Add menu item to context menu
                        this._gridHeaderContextMenu.Items.Add(columnMenuItem);
                    }
                }

                // Reload columns for the specified grid
                this.ReloadColumns(dataGrid);
            }
        }



        /// <summary>
        /// Handle MenuItem event
        /// </summary>
        /// <param name="sender">
        /// MenuItem object.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        private void MenuItemClick(object sender, EventArgs e)
        {
            var menuItem = sender as MenuItem;

            if (menuItem != null)
            {
                // The item is not made checkable, so the click toggles IsChecked by hand, which
                // raises Checked or Unchecked and leads to the save and reload below.
                menuItem.IsChecked = !menuItem.IsChecked;
            }
        }

        /// <summary>
        /// Handle MenuItem when Checked event
        /// </summary>
        /// <param name="sender">MenuItem object</param>
        /// <param name="e">Event args</param>
        private void MenuItemChecked(object sender, EventArgs e)
        {
            // Reading the property reloads _motorsColumns from the saved string before the new
            // flag is written into it.
            DataGrid dataGrid = this.CurrentDataGrid;

            this.SaveIsCheckState(sender, dataGrid, true);
            // Rebuilds the columns from the menu, which now includes this item as checked.
            this.ReloadColumns(dataGrid);
        }

        /// <summary>
        /// Handle MenuItem event when item is unchecked
        /// </summary>
        /// <param name="sender">MenuItem object</param>
        /// <param name="e">Event args</param>
        private void MenuItemUnchecked(object sender, EventArgs e)
        {
            // get current datagrid object
            DataGrid dataGrid = this.CurrentDataGrid;

            this.SaveIsCheckState(sender, dataGrid, false);
            this.ReloadColumns(dataGrid);
        }

        /// <summary>
        /// Gets the object with which to load settings
        /// </summary>
        /// <value>The user settings.</value>
        [Import("UserSettings")]
        public ISettings UserSettings { get; set; }

        /// <summary>
        /// Saves the column settings.
        /// </summary>
        private void SaveSettings()
        {
            // Settings not found are skipped without error; each one found gets the in-memory
            // string of its motor type.
            SettingValue value = this.UserSettings.GetSetting("AsynchronousMotorColumns");

            if (value != null)
            {
                value.Value = this._asynchronousColumns;
            }

            value = this.UserSettings.GetSetting("ServoMotorColumns");

            if (value != null)
            {
                value.Value = this._servoColumns;
            }

            value = this.UserSettings.GetSetting("RpmMotorColumns");

            if (value != null)
            {
                value.Value = this._rpmColumns;
            }

            value = this.UserSettings.GetSetting("RpmNeMotorColumns");

            if (value != null)
            {
                value.Value = this._rpmneColumns;
            }

            value = this.UserSettings.GetSetting("ElevatorMotorColumns");

            if (value != null)
            {
                value.Value = this._elevatorColumns;
            }

            value = this.UserSettings.GetSetting("ElevatorMotorNAColumns");

            if (value != null)
            {
                value.Value = this._elevatorNAColumns;
            }

            // Writes out all user settings, not only the one for the type that changed.
            this.UserSettings.Save();
        }

        /// <summary>
        /// Restore saved settings
        /// </summary>
        private void RestoreSettings()
        {
            // Registration comes first so each setting exists with its default before it is read.
            this.RegisterSettings();
            this._asynchronousColumns = this.UserSettings.ReadString("AsynchronousMotorColumns", DefaultAsynchronousColumns);
            this._servoColumns = this.UserSettings.ReadString("ServoMotorColumns", DefaultServoColumns);
            this._rpmColumns = this.UserSettings.ReadString("RpmMotorColumns", DefaultRpmColumns);
            this._rpmneColumns = this.UserSettings.ReadString("RpmNeMotorColumns", DefaultRpmNeColumns);
            this._elevatorColumns = this.UserSettings.ReadString("ElevatorMotorColumns", DefaultElevatorColumns);
            // Elevator NA motors share the elevator default until their own choice is saved.
            this._elevatorNAColumns = this.UserSettings.ReadString("ElevatorMotorNAColumns", DefaultElevatorColumns);
        }

        /// <summary>
        /// Registers the user settings.
        /// </summary>
        private void RegisterSettings()
        {
            // One entry per motor type; the names here must match those used in RestoreSettings
            // and SaveSettings.
            SettingsCollection settings = new SettingsCollection
            {
                new SettingValue("AsynchronousMotorColumns", DefaultAsynchronousColumns),
                new SettingValue("ServoMotorColumns", DefaultServoColumns),
                new SettingValue("RpmMotorColumns", DefaultRpmColumns),
                new SettingValue("RpmNeMotorColumns", DefaultRpmNeColumns),
                new SettingValue("ElevatorMotorColumns", DefaultElevatorColumns),
                new SettingValue("ElevatorMotorNAColumns", DefaultElevatorColumns)
            };

            this.UserSettings.RegisterSettings(settings);
        }

        /// <summary>
        /// Turns a flag dictionary back into the settings form, in dictionary order; for example
        /// {Poles: true, Series: false} gives "Poles=1;Series=0", the trailing semicolon being
        /// trimmed.
        /// </summary>
        private static string GetLine(Dictionary<string, bool> d)
        {
            var sb = new StringBuilder();
            foreach (var entry in d)
            {
                sb.Append(entry.Key).Append("=").Append(entry.Value ? 1 : 0).Append(';');
            }

            return sb.ToString().TrimEnd(';');
        }

        /// <summary>
        /// Convert a column data string to a dictionary
        /// </summary>
        /// <param name="s">Column data string</param>
        /// <returns>Converted dictionary values</returns>
        private static Dictionary<string, bool> GetDict(string s)
        {
            // Example: "Custom=1;Model=0;" splits into ["Custom", "1", "Model", "0"] and gives
            // Custom true and Model false.
            var d = new Dictionary<string, bool>();
            // Empty pieces are dropped, so a trailing semicolon is harmless, but an odd number of
            // pieces makes ss[i + 1] go out of range, and a flag that is not an integer makes
            // int.Parse throw.
            var ss = s.Split(new[] { '=', ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < ss.Length; i += 2)
            {
                var key = ss[i];
                // Only the value 1 counts as shown; 0 or any other integer means hidden.
                var value = int.Parse(ss[i + 1]) == 1;
                // A repeated name does not throw; the last value read wins.
                if (d.ContainsKey(key))
                {
                    d[key] = value;
                }
                else
                {
                    d.Add(key, value);
                }
            }

            return d;
        }

        /// <summary>
        /// Reads Motors saved columns from the settings strings
        /// </summary>
        private Dictionary<string, bool> ReadMotorsColumns(MotorType motorType)
        {
            // A motor type outside the six cases returns an empty dictionary, so every header menu
            // item starts unchecked.
            var col = new Dictionary<string, bool>();

            switch (motorType)
            {
                case MotorType.Asynchronous:
                    col = GetDict(this._asynchronousColumns);
                    break;
                case MotorType.Servo:
                    col = GetDict(this._servoColumns);
                    break;
                case MotorType.RPM:
                    col = GetDict(this._rpmColumns);
                    break;
                case MotorType.RPMNoEnc:
                    col = GetDict(this._rpmneColumns);
                    break;
                case MotorType.Elevator:
                    col = GetDict(this._elevatorColumns);
                    break;
                case MotorType.ElevatorNA:
                    col = GetDict(this._elevatorNAColumns);
                    break;
            }

            return col;
        }

        /// <summary>
        /// Updates the column list in settings
        /// </summary>
        /// <param name="updatedColumns">Updated column dictionary</param>
        /// <param name="motorType">The current Motor Type</param>
        public void UpdateColumnList(Dictionary<string, bool> updatedColumns, MotorType motorType)
        {
            // The given dictionary is kept as the current one, as the same object the caller
            // passed in, not a copy.
            this._motorsColumns = updatedColumns;

            // A motor type outside the six cases changes no string, but the settings are still
            // saved below.
            switch (motorType)
            {
                case MotorType.Asynchronous:
                    this._asynchronousColumns = GetLine(updatedColumns);
                    break;
                case MotorType.Servo:
                    this._servoColumns = GetLine(updatedColumns);
                    break;
                case MotorType.RPM:
                    this._rpmColumns = GetLine(updatedColumns);
                    break;
                case MotorType.RPMNoEnc:
                    this._rpmneColumns = GetLine(updatedColumns);
                    break;
                case MotorType.Elevator:
                    this._elevatorColumns = GetLine(updatedColumns);
                    break;
                case MotorType.ElevatorNA:
                    this._elevatorNAColumns = GetLine(updatedColumns);
                    break;
            }

            // Every call persists immediately, so each check or uncheck in the header menu is
            // written to the user settings.
            this.SaveSettings();
        }

        #region Additional Helper methods

        /// <summary>
        /// Handles the MouseRightButtonDown event of the motor grids.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.
        /// </param>
        private void GridMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The original source is the element actually clicked, such as a text block inside a
            // header, so the search starts below the header.
            DependencyObject parent = (DependencyObject)e.OriginalSource;

            // Search up the visual tree to find the parent Column Header Item.
            if (parent != null)
            {
                // Walks up the visual tree; right-clicks outside any column header reach the root,
                // and the method returns without changing any menu.
                while (!(parent is DataGridColumnHeader))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    if (parent == null)
                    {
                        return;
                    }
                }
            }

            // Override item Context Menu
            if (parent is DataGridColumnHeader)
            {
                ((DataGridColumnHeader)parent).ContextMenu = this._gridHeaderContextMenu;
            }
        }

        #endregion
    }
}
