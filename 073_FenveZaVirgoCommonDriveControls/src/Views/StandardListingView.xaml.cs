/*
 * Code-behind for a WPF parameter listing grid. It attaches to a ListingViewModel through
 * DataContextChanged and binds each grid column's caption, width and visibility to the
 * ColumnManager.Columns entry at the same position. It switches parameter monitoring on and off as
 * rows load and unload, and handles Return, Space, Up and Down to edit, toggle and move between
 * visible parameters. Selection and context menu events are passed on to the view model. The XAML
 * column order must match the order of ColumnManager.Columns, because columns are paired purely by
 * index.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.UICommon.WPFCustomControls.Converters;
using FenveZa.UICommon.WPFCustomControls.Extensions;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Common.DriveControls.ParameterListings;
using FenveZa.Virgo.Common.DriveControls.Selectors;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using JetBrains.Annotations;
using NLog;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using Binding = System.Windows.Data.Binding;
using UICommonPValue = FenveZa.Parameters.Values.PValue;
using Key = System.Windows.Input.Key;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Parameters;
using System.ComponentModel;

namespace FenveZa.Virgo.Common.DriveControls.Views {
    /// <summary>
    /// Interaction logic for StandardListingView.xaml
    /// </summary>
    public partial class StandardListingView : UserControl {
        /// <summary>
        /// Position of the cell that the Return key focuses and starts editing in the selected row.
        /// </summary>
        private const int ValueColumnIndex = 4;

        /// <summary>
        /// The view model currently shown; kept so its PropertyChanged handler can be detached when
        /// the DataContext changes or is cleared.
        /// </summary>
        private ViewModels.ListingViewModel _viewModel;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One converter instance shared by every column visibility binding.
        /// </summary>
        readonly BoolToVisibilityConverter _boolToVisibilityConverter = new BoolToVisibilityConverter();

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardListingView" /> class.
        /// </summary>
        public StandardListingView() {
            InitializeComponent();
            // All view model wiring happens in the DataContextChanged handler, not in the
            // constructor.
            DataContextChanged += ListingViewDataContextChanged;
        }

        /// <summary>
        /// Runs on every DataContext change: a ListingViewModel is attached and the columns are
        /// bound to it, while any other value, including null, stops monitoring and drops the
        /// reference.
        /// </summary>
        private void ListingViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var viewModel = e.NewValue as ListingViewModel;
            if (viewModel != null) {
                // Have to disable auto generation of columns first, before changing anything else
                dynamicDataGrid.AutoGenerateColumns = viewModel.IsCompare;

                // Detach from the previous view model first so it no longer raises property
                // changes into this view.
                if (_viewModel != null) {
                    _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                }

                _viewModel = viewModel;

                _viewModel.PropertyChanged += OnViewModelPropertyChanged;

                // Must run after _viewModel is assigned, because every binding created here uses
                // _viewModel as its Source.
                AddBindingsForCustomisableProperties();

                // The target column follows the ColumnManager entry whose ColumnId is "target",
                // and stays visible when no such entry exists.
                _valueColumn.Visibility = _viewModel.ShowValuesColumn ? Visibility.Visible : Visibility.Collapsed;
                var targetColumn = _viewModel.ColumnManager.Columns.Where(column => column.ColumnId == "target")
                                                            .FirstOrDefault();

                if (targetColumn != null) {
                    _targetColumn.Visibility = targetColumn.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                }
                else {
                    _targetColumn.Visibility = Visibility.Visible;
                }

            }
            else {
                // make sure we don't have any monitored items left

                foreach (var viewedTuneItem in dynamicDataGrid.Items
                                                              .Cast<DynamicParameterViewModel>()
                                                              .Where(dpvm => dpvm.IsViewed))
                    viewedTuneItem.SetMonitoring(_viewModel, false);

                // The monitoring loop above runs before this reset, so SetMonitoring still
                // receives the view model the rows were registered with.
                if (_viewModel != null) {
                    _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                    _viewModel = null;
                }
            }
        }

        /// <summary>
        /// Walks dynamicDataGrid.Columns in declared order, so grid column i is paired with
        /// ColumnManager.Columns[i]; for example, the third column (index 2) gets its width bound
        /// to "ColumnManager.Columns[2].Width".
        /// </summary>
        private void AddBindingsForCustomisableProperties() {
            var index = 0;

            foreach (var dataGridColumn in dynamicDataGrid.Columns) {

                UpdateColumnCaption(dataGridColumn, index);

                AddBindingForWidth(dataGridColumn, index);

                AddBindingForVisibility(dataGridColumn, index);

                index++;
            }
        }

        /// <summary>
        /// Writes the column header into the matching entry's Caption; a header that is not a
        /// string sets Caption to null, and indexes past the end of Columns are skipped.
        /// </summary>
        private void UpdateColumnCaption(DataGridColumn column, int columnIndex) {
            if (_viewModel == null || _viewModel.ColumnManager == null)
                return;

            if (columnIndex < _viewModel.ColumnManager.Columns.Length)
                _viewModel.ColumnManager.Columns[columnIndex].Caption = column.Header as string;
        }

        private void AddBindingForWidth(DataGridColumn column, int columnIndex) {
            Logger.Trace("Adding binding for width of column '{0}' at index {1}", column.Header, columnIndex);

            try {
                // TwoWay, so a user resizing the column writes the new width back into the column
                // entry.
                var columnWidthBinding = new Binding(String.Format("ColumnManager.Columns[{0}].Width", columnIndex));
                columnWidthBinding.Source = _viewModel;
                columnWidthBinding.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(column, DataGridColumn.WidthProperty, columnWidthBinding);
            }
            catch (Exception ex) {
                Logger.Error(ex, "Failed to add binding for width of column '{0}' at index {1}",
                                         column.Header, columnIndex);
            }
        }

        private void AddBindingForVisibility(DataGridColumn column, int columnIndex) {
            Logger.Trace("Adding binding for visibility of column '{0}' at index {1}", column.Header, columnIndex);

            try {
                var columnVisibleBinding = new Binding(String.Format("ColumnManager.Columns[{0}].IsVisible", columnIndex));

                columnVisibleBinding.Source = _viewModel;
                // Mode is only chosen for template columns; other column types keep the binding's
                // default mode.
                var dtc = column as DataGridTemplateColumn;
                if (dtc != null)
                {
                    // In a custom list, a column edited through ParameterEditingSelector reads
                    // IsVisible once when the binding is set; later changes are neither applied
                    // nor written back.
                    if (_viewModel.IsCustom && dtc.CellEditingTemplateSelector is ParameterEditingSelector)
                    {
                        columnVisibleBinding.Mode = BindingMode.OneTime;
                    }
                    else
                    {
                        columnVisibleBinding.Mode = BindingMode.TwoWay;
                    }
                }
                // Converts the entry's bool IsVisible to the column's Visibility.
                columnVisibleBinding.Converter = _boolToVisibilityConverter;

                BindingOperations.SetBinding(column, DataGridColumn.VisibilityProperty, columnVisibleBinding);
            }
            catch (Exception ex) {
                Logger.Error(ex, "Failed to add binding for visiblity of column '{0}' at index {1}",
                             column.Header, columnIndex);
            }
        }

        /// <summary>
        /// Copies the entry's DefaultWidth onto the column; an out-of-range index or a null view
        /// model ends up in the catch and is logged rather than thrown.
        /// </summary>
        private void SetDefaultWidth(DataGridColumn column, int columnIndex) {
            try {
                var columnWidth = _viewModel.ColumnManager.Columns[columnIndex].DefaultWidth;

                Logger.Trace("Setting default width of column '{0}' at index {1} to '{2}'",
                             column.Header, columnIndex, columnWidth);

                column.Width = columnWidth;
            }
            catch (Exception ex) {
                Logger.Error(ex, "Failed to set default width of column '{0}' at index {1}",
                             column.Header, columnIndex);
            }
        }

        private void AddBindingForDisplayIndex(DataGridColumn column, int columnIndex) {
            Logger.Trace("Adding binding for display index of column '{0}' at index {1}", column.Header, columnIndex);

            try {
                var columnDisplayIndexBinding = new Binding(String.Format("ColumnManager.Columns[{0}].DisplayIndex", columnIndex));

                columnDisplayIndexBinding.Source = _viewModel;
                columnDisplayIndexBinding.Mode = BindingMode.TwoWay;
                // If the path cannot be resolved, the column keeps its declared position as its
                // display index.
                columnDisplayIndexBinding.FallbackValue = columnIndex;
                BindingOperations.SetBinding(column, DataGridColumn.DisplayIndexProperty, columnDisplayIndexBinding);
            }
            catch (Exception ex) {
                Logger.Error(ex, "Failed to add binding for display index of column '{0}' at index {1}",
                             column.Header, columnIndex);
            }
        }

        /// <summary>
        /// Toggling ShowValuesColumn shows or hides the value and target columns together, whereas
        /// on attach the target column follows its own ColumnManager entry.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "ShowValuesColumn") {
                _valueColumn.Visibility = _viewModel.ShowValuesColumn ? Visibility.Visible : Visibility.Collapsed;
                _targetColumn.Visibility = _viewModel.ShowValuesColumn ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// As a row is generated, monitoring starts for its parameter, but only if the parameter is
        /// marked Visible.
        /// </summary>
        private void DataGridLoadingRow(object sender, DataGridRowEventArgs e) {
            var dynVM = (DynamicParameterViewModel)e.Row.Item;
            if (dynVM != null) {
                if (dynVM.Parameter.Visible)
                dynVM.SetMonitoring(_viewModel, true);
            }
        }

        /// <summary>
        /// Mirrors DataGridLoadingRow: monitoring stops for visible parameters, and only while a
        /// view model is attached.
        /// </summary>
        private void DataGridUnloadingRow(object sender, DataGridRowEventArgs e) {

            var dynVM = (DynamicParameterViewModel)e.Row.Item;
            if (_viewModel != null && dynVM != null && dynVM.Parameter != null) {
                if (dynVM.Parameter.Visible)
                    dynVM.SetMonitoring(_viewModel, false);
            }
            // Collapses row details so a row that is unloaded does not keep its details open.
            e.Row.DetailsVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A read-only listing cancels every edit; a custom listing cancels only edits in the
        /// column whose editing template selector is a CaptionEditingTemplateSelector.
        /// </summary>
        private void DataGridBeginningEdit(object sender, DataGridBeginningEditEventArgs e) {
            if (_viewModel.IsReadOnly) {
                e.Cancel = true;
                return;
            }

            // only cancel edit of caption cell
            if (_viewModel.IsCustom) {
                if (sender is DataGrid dataGrid) {
                    if ((dataGrid.CurrentColumn as DataGridTemplateColumn)?.CellEditingTemplateSelector
                        is CaptionEditingTemplateSelector) {
                        Logger.Debug("Cancelling the edit of a parameter caption in a custom list");
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Solves a number of issues related to keyboard focus and editing of grid cells
        /// </summary>
        private void DataGridPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Return starts editing the value cell of the selected row when it is not already in
            // edit mode, and otherwise commits the whole row.
            if (e.Key == Key.Return) {
                // use dynamicDataGrid.IsReadOnly as it is false unless in edit mode
                if (!dynamicDataGrid.IsReadOnly) {
                    var selectedRow = dynamicDataGrid.GetSelectedRow();
                    if (selectedRow != null) {
                        if (!selectedRow.IsEditing) {
                            var selectedCell = dynamicDataGrid.GetCell(selectedRow, ValueColumnIndex);
                            if (selectedCell != null) {
                                selectedCell.Focus();
                                dynamicDataGrid.BeginEdit();
                                e.Handled = true;
                            }
                        }
                        else {
                            // we need to commit edit any changes made which do not cause a LostFocus event,
                            // for example a checkbox edit
                            dynamicDataGrid.CommitEdit(DataGridEditingUnit.Row, true);
                            e.Handled = true;
                        }
                    }
                }
            }
            else if (e.Key == Key.Space) {
                // test for a textbox within the cell and don't toggle bool values if so
                // because space key presses apply to the textbox...
                bool cellHasTextBox = (e.OriginalSource is TextBoxWithAcceptAndCancel);

                // Space toggles bool values only when the key did not come from a
                // TextBoxWithAcceptAndCancel, which needs the space itself.
                if (!dynamicDataGrid.IsReadOnly && !cellHasTextBox) {
                    var selectedVm = (DynamicParameterViewModel)dynamicDataGrid.SelectedItem;
                    if (selectedVm != null) {
                        if (selectedVm.Parameter.Type == ParameterType.Bit && selectedVm.Parameter.Writeable) {
                            // Reads the current value as bool, negates it and converts it back to
                            // a PValue, so a true Bit becomes false.
                            selectedVm.Parameter.Value = (UICommonPValue)!(bool)selectedVm.Parameter.Value;
                            e.Handled = true;
                        }
                    }
                }
            }
            else if (e.Key == Key.Down || e.Key == Key.Up) {
                // Up and Down move the current item of the grid's default collection view,
                // wrapping at either end and skipping parameters whose Visible is false.
                var selectedRow = dynamicDataGrid.GetSelectedRow();

                var grid = sender as DataGrid;
                if (grid != null) {
                    if (selectedRow != null && !selectedRow.IsEditing) {
                        var dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(grid.Items);

                        // handle not visible parameters
                        int endlessCount = 0;

                        // Stays null when the current item is not a DynamicParameterViewModel,
                        // which ends the loop on that item.
                        IParameter currentParameter;
                        // endlessCount counts wraps, so the loop gives up after the second wrap
                        // when no visible parameter exists. Example: with items 0 to 2, current 0,
                        // and items 1 and 2 hidden, Down visits 1 and 2, wraps to 0 (count 1),
                        // finds it visible and stops.
                        do {
                            if (e.Key == Key.Down) {
                                dataView.MoveCurrentToNext();
                                if (dataView.IsCurrentAfterLast) {
                                    dataView.MoveCurrentToFirst();
                                    endlessCount++;
                                }
                            }
                            if (e.Key == Key.Up) {
                                dataView.MoveCurrentToPrevious();
                                if (dataView.IsCurrentBeforeFirst) {
                                    dataView.MoveCurrentToLast();
                                    endlessCount++;
                                }
                            }

                            currentParameter = null;

                            var dynVm = dataView.CurrentItem as DynamicParameterViewModel;
                            if (dynVm != null) {
                                currentParameter = dynVm.Parameter;
                            }

                        } while (currentParameter != null && (!currentParameter.Visible && endlessCount < 2));

                        // Moves the current cell to the new item while keeping the same column.
                        grid.CurrentCell = new DataGridCellInfo(dataView.CurrentItem, grid.CurrentCell.Column);

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the selection change to the view model and marks it handled so the routed event
        /// goes no further up the tree.
        /// </summary>
        [UsedImplicitly]
        private void GridSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (_viewModel != null)
                _viewModel.OnViewSelectionChanged(this, e);

            e.Handled = true;
        }

        /// <summary>
        /// Selects all text when a DoubleEditBox is loaded, so typing replaces the whole value.
        /// </summary>
        private void int32EditBox1_Loaded(object sender, RoutedEventArgs e) {
            if (sender is DoubleEditBox edBox) {
                edBox.SelectAll();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Lets the view model react to the context menu that is about to open.
        /// </summary>
        private void DynamicDataGrid_OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
            if (_viewModel != null)
                _viewModel.RaiseContextMenuOpening(sender, e);
        }

        /// <summary>
        /// A mouse click on the grid commits the selected row's edit, if it is being edited; any
        /// failure is logged rather than thrown.
        /// </summary>
        private void DynamicDataGrid_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (!(sender is DataGrid dataGrid)) {
                return;
            }

            try {
                var dataGridRow = (DataGridRow)dataGrid.ItemContainerGenerator
                               .ContainerFromItem(dataGrid.SelectedItem);

                // ContainerFromItem returns null when no row container exists for the selected
                // item, for example when nothing is selected.
                if (dataGridRow == null) {
                    return;
                }

                if (dataGridRow.IsEditing) {
                    Logger.Trace("Leaving edit mode in response to a mouse click on the datagrid");
                    dataGrid.CommitEdit();
                }
            }
            catch (Exception ex) {
                Logger.Error(ex, "Failed to leave edit mode in response to a mouse click on the data grid");
            }
        }
    }
}
