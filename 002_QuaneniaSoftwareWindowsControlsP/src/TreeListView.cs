using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Products;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
  /// <summary>
  /// Represents a control that displays hierarchical data.
  /// </summary>
  [StyleTypedProperty(Property = "SplitterStyle", StyleTargetType = typeof(TreeListViewSplitter))]
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The contained disposable object is disposed on unload.")]
  [DesignTimeVisible(false)]
  public class TreeListView : TreeView {

    /// <summary>
    /// Identifies the <see cref="Columns"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ColumnsProperty =
      DependencyProperty.Register("Columns", typeof(TreeListViewColumnCollection), typeof(TreeListView),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure,
      OnStaticColumnsPropertyChanged, OnStaticCoerceColumnsProperty));


    /// <summary>
    /// Identifies the <see cref="IndentationIncrement"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IndentationIncrementProperty =
      DependencyProperty.Register("IndentationIncrement", typeof(double), typeof(TreeListView),
      new FrameworkPropertyMetadata(0d));

    /// <summary>
    /// Identifies the <see cref="IsHeaderVisible"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsHeaderVisibleProperty =
      DependencyProperty.Register("IsHeaderVisible", typeof(bool), typeof(TreeListView),
      new FrameworkPropertyMetadata(true));

    /// <summary>
    /// Identifies the <see cref="SplitterStyle"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SplitterStyleProperty =
      DependencyProperty.Register("SplitterStyle", typeof(Style), typeof(TreeListView),
      new FrameworkPropertyMetadata(null));


    private Binding columnsBinding, indentationIncrementBinding, splitterStyleBinding;
    private QuaneniaLicenseToken productLicenseToken;
    private bool isLoaded;


    /// <summary>
    /// Initializes the static properties of the <see cref="TreeListView"/> class.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
    static TreeListView() {
      // Override the default style
      DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListView), new FrameworkPropertyMetadata(typeof(TreeListView)));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TreeListView"/> class.
    /// </summary>
    public TreeListView() {
      this.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnLoaded));
      this.AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(OnUnloaded));

      // Add resources for Xbap
      if (System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted) new QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes.PropertyGridAssemblyThemedResourceDictionaryRegistrar().Register();
    }

    /// <summary>
    /// Coerces the <see cref="Columns"/> property.
    /// </summary>
    /// <param name="d">The <see cref="DependencyObject"/> on which the property is being coerced.</param>
    /// <param name="value">The value being coerced.</param>
    /// <returns>The coerced value.</returns>
    private static object OnStaticCoerceColumnsProperty(DependencyObject d, object value) {
      if ((d is TreeListView) && (value == null))
        return new TreeListViewColumnCollection();
      return value;
    }

    /// <summary>
    /// Called when a property is changed on an item in the <see cref="Columns"/> collection.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnColumnsItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
      TreeListViewColumnCollection columns = this.Columns;
      if (columns == null)
        return;

      TreeListViewColumn column = sender as TreeListViewColumn;

      if ((column != null) && (column.AffectsColumnWidths(e.PropertyName))) {
        // This causes the columns to need to be resized
        columns.Reset();
        this.InvalidateVisual();
      }
      else if (TreeListViewColumn.AffectsDisplay(e.PropertyName))
        this.InvalidateVisual();
    }

    /// <summary>
    /// Invoked when the <see cref="Columns"/> property is changed.
    /// </summary>
    /// <param name="d">The <see cref="DependencyObject"/> on which the property has changed.</param>
    /// <param name="e">A <see cref="DependencyPropertyChangedEventArgs"/> object that contains the event data.</param>
    private static void OnStaticColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      TreeListView treeListView = d as TreeListView;
      if (treeListView == null)
        return;

      TreeListViewColumnCollection oldValue = e.OldValue as TreeListViewColumnCollection;
      if (oldValue != null)
        oldValue.ItemPropertyChanged -= treeListView.OnColumnsItemPropertyChanged;

      TreeListViewColumnCollection newValue = e.NewValue as TreeListViewColumnCollection;
      if (newValue != null)
        newValue.ItemPropertyChanged += treeListView.OnColumnsItemPropertyChanged;
    }

    private void OnLoaded(object sender, RoutedEventArgs e) {
      productLicenseToken = new QuaneniaSoftware.Products.PropertyGrid.PropertyGridLicenseToken(this);
      isLoaded = true;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e) {
      isLoaded = false;

      if (productLicenseToken != null) {
        productLicenseToken.Dispose();
        productLicenseToken = null;
      }
    }

    /// <summary>
    /// Undoes the effects of the <see cref="PrepareContainerForItemOverride"/> method. 
    /// </summary>
    /// <param name="element">Element used to display the specified item.</param>
    /// <param name="item">Specified item.</param>
    protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
      TreeListViewItem container = element as TreeListViewItem;
      if (container != null) {
        // Clear template values
        container.ClearValue(TreeListViewItem.ColumnsProperty);
        container.ClearValue(TreeListViewItem.IndentationIncrementProperty);
        container.ClearValue(TreeListViewItem.SplitterStyleProperty);
      }

      base.ClearContainerForItemOverride(element, item);
    }

    /// <summary>
    /// Gets or sets the columns.
    /// </summary>
    /// <value>A value that specifies a <see cref="TreeListViewColumnCollection"/>. The default is null.</value>
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public TreeListViewColumnCollection Columns {
      get { return (TreeListViewColumnCollection)this.GetValue(TreeListView.ColumnsProperty); }
      set { this.SetValue(TreeListView.ColumnsProperty, value); }
    }

    /// <summary>
    /// Creates the element that is used to display an item.
    /// </summary>
    /// <returns>A new <see cref="TreeListViewItem"/>.</returns>
    protected override DependencyObject GetContainerForItemOverride() {
      return new TreeListViewItem();
    }

    /// <summary>
    /// Gets or sets the increment by which items are indented for each nested level.
    /// </summary>
    /// <value>A <see cref="Double"/> value, which is the increment by which items are indented for each nested level. The default is 0.</value>
    public double IndentationIncrement {
      get { return (double)this.GetValue(TreeListView.IndentationIncrementProperty); }
      set { this.SetValue(TreeListView.IndentationIncrementProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the header is visible.
    /// </summary>
    /// <value><c>true</c> if header is visible; otherwise, <c>false</c>. The default is <c>true</c>.</value>
    public bool IsHeaderVisible {
      get { return (bool)this.GetValue(TreeListView.IsHeaderVisibleProperty); }
      set { this.SetValue(TreeListView.IsHeaderVisibleProperty, value); }
    }

    /// <summary>
    /// Determines if the specified item is (or is eligible to be) its own container.
    /// </summary>
    /// <param name="item">The item to check.</param>
    /// <returns><c>True</c> if the item is (or is eligible to be) its own container; otherwise, false.</returns>
    protected override bool IsItemItsOwnContainerOverride(object item) {
      return item is TreeListViewItem;
    }

    /// <summary>
    /// Returns an <see cref="AutomationPeer"/> for use by the WPF automation infrastructure.
    /// </summary>
    /// <returns>An automation peer for <see cref="TreeListView"/>.</returns>
    protected override AutomationPeer OnCreateAutomationPeer() {
      return new TreeListViewAutomationPeer(this);
    }

    /// <summary>
    /// Invoked when an unhandled <see cref="P:System.Windows.Controls.TreeView.SelectedItemChanged"/> routed event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event. 
    /// </summary>
    /// <param name="e">The <see cref="T:System.Windows.RoutedPropertyChangedEventArgs`1"/> that contains the event data.</param>
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "Quanenia")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "PropertyGrid")]
    protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e) {
      if (e == null)
        throw new ArgumentNullException("e");

      if ((this.IsLoaded) && (e.NewValue != null)) {
        // This behavior can occur when a control is inherited and the loaded event is never called
        if (!isLoaded)
          OnLoaded(null, null);

        if ((productLicenseToken != null) && (!productLicenseToken.IsValid) && (!productLicenseToken.IsUnlicensedProduct)) {
          Dispatcher dispatcher = this.Dispatcher;
          dispatcher.BeginInvoke(DispatcherPriority.Send, new DispatcherOperationCallback(OnNotLoaded), null);
        }
      }

      base.OnSelectedItemChanged(e);
    }

    /// <summary>
    /// Prepares the specified element to display the specified item. 
    /// </summary>
    /// <param name="element">Element used to display the specified item.</param>
    /// <param name="item">Specified item.</param>
    [SuppressMessage("Microsoft.Portability", "CA1903:UseOnlyApiFromTargetedFramework", MessageId = "System.Windows.Controls.TreeView.#PrepareContainerForItemOverride(System.Windows.DependencyObject,System.Object)")]
    protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
      TreeListViewItem container = element as TreeListViewItem;
      if (container != null) {
        if (columnsBinding == null) columnsBinding = new Binding("Columns") { Source = this };
        container.SetBinding(TreeListViewItem.ColumnsProperty, columnsBinding);

        if (indentationIncrementBinding == null) indentationIncrementBinding = new Binding("IndentationIncrement") { Source = this };
        container.SetBinding(TreeListViewItem.IndentationIncrementProperty, indentationIncrementBinding);

        if (splitterStyleBinding == null) splitterStyleBinding = new Binding("SplitterStyle") { Source = this };
        container.SetBinding(TreeListViewItem.SplitterStyleProperty, splitterStyleBinding);
      }

      base.PrepareContainerForItemOverride(element, item);
    }

    private static object OnNotLoaded(object args) {
      string message = "This control must be added to the logical tree of your application before it can be used with a valid runtime license.";
      if (System.Windows.Interop.BrowserInteropHelper.IsBrowserHosted)
        message += Environment.NewLine + Environment.NewLine + "This error may be possible in XBAPs or Silverlight if the Loaded event reports a parent of null.";

      MessageBox.Show(message, "Quanenia WPF Controls", MessageBoxButton.OK, MessageBoxImage.Asterisk);
      return null;
    }

    /// <summary>
    /// Shows the About window.
    /// </summary>
    public void ShowAboutWindow() {
      if (productLicenseToken != null)
        productLicenseToken.ShowAboutWindow();
    }

    /// <summary>
    /// Gets or sets the style applied to the splitters.
    /// </summary>
    /// <value>A <see cref="Style"/> applied to the splitters. The default is null.</value>
    public Style SplitterStyle {
      get { return (Style)this.GetValue(TreeListView.SplitterStyleProperty); }
      set { this.SetValue(TreeListView.SplitterStyleProperty, value); }
    }

  }
}
