/*
 * WPF user control that lists parameters in a data grid. A host sets or binds Parameters, and the
 * change callback rebuilds an observable collection of ListingParameter rows. That collection is
 * the content root's data context. When the grid selection changes, ParameterSelectionChanged is
 * raised with the underlying IParameter instead of the row wrapper.
 */
using FenveZa.Parameters;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenveZa.Setup.Controls.Parameters.Internal;

namespace FenveZa.Setup.Controls.Parameters
{
  /// <summary>
  /// Interaction logic for SimpleParameterList.xaml
  /// </summary>
  public partial class SimpleParameterList : UserControl
  {
    /// <summary>
    /// The metadata gives only the change callback, so the default value is null. No rows appear
    /// until a sequence is assigned.
    /// </summary>
    public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(IEnumerable<IParameter>), typeof(SimpleParameterList), new PropertyMetadata(OnChangedCallBack));

    private static void OnChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // A null or non-matching new value returns early and leaves the existing rows in place
      // rather than clearing them.
      if (!(e.NewValue is IEnumerable<IParameter> parameters))
        return;
      if (!(sender is SimpleParameterList simpleParameterList))
        return;
      // Rows are replaced, not merged. Clearing and then adding raises collection notifications,
      // so the grid updates in place without rebinding.
      simpleParameterList.Context.Clear();
      foreach (IParameter parameter in parameters)
        simpleParameterList.Context.Add(new ListingParameter(parameter));
    }

    /// <summary>
    /// Gets or sets the Parameters property for binding
    /// </summary>
    public IEnumerable<IParameter> Parameters
    {
      get => (IEnumerable<IParameter>) GetValue(ParametersProperty);
      set => SetValue(ParametersProperty, value);
    }

    /// <summary>
    /// Created at declaration so the same collection instance stays the data context for the
    /// control's lifetime. The callback only ever refills it.
    /// </summary>
    protected ObservableCollection<ListingParameter> Context = new ObservableCollection<ListingParameter>();

    public SimpleParameterList()
    {
      InitializeComponent();
      // DataContext is set on the content root, so bindings a host puts on this control keep
      // resolving against the host's own data context.
      ((FrameworkElement) Content).DataContext = Context;
    }

    public event ParameterSelectionChangedHandler ParameterSelectionChanged;

    private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Nothing is raised when there are no subscribers or when the selection is empty or not a
      // row wrapper.
      if (ParameterSelectionChanged == null || !(dataGrid.SelectedItem is ListingParameter selectedItem))
        return;
      ParameterSelectionChanged(this, selectedItem.Parameter);
    }

    public delegate void ParameterSelectionChangedHandler(object control, IParameter parameter);

    /// <summary>
    /// Requires a selected row. With none, SelectedItem is null and reading Parameter throws
    /// NullReferenceException.
    /// </summary>
    public IParameter SelectedItem() => ((ListingParameter) dataGrid.SelectedItem).Parameter;
  }
}
