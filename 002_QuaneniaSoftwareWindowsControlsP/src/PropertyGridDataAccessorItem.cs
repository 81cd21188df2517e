/*
 * A PropertyGrid row follows whatever IDataAccessor becomes its data context and keeps its child
 * rows in step with that accessor. A DataContextChanged event leads to Attach, which registers
 * weak listeners and calls UpdateChildren. UpdateChildren builds children only once
 * IsPropertyGeneratorMetadataBound is true, and the parent row sets that flag in
 * PrepareContainerForItemOverride, so metadata flows down the tree one level at a time. Accessor
 * events raised on another thread are moved onto the row's dispatcher, and property changes are
 * re-raised from the row itself. When the items control clears a row, Cleanup tears down its
 * realized subtree first, then its own view, its generated accessors and its listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents the row of a <see cref="PropertyGrid"/> that shows one <see cref="IDataAccessor"/> (its data context).
	/// </summary>
	/// <remarks>
	/// The row passes the routed events its accessor raises (<see cref="IDataAccessorNotifier.Notify"/>) up to the grid,
	/// stands for its accessor as an <see cref="IPropertyDataAccessor"/> to the grid's template selectors, and holds the
	/// accessor's children: the accessors of a category, or the properties of a property's value, created by the grid's
	/// data factory with the <see cref="PropertyGeneratorMetadata"/> the grid gave it.
	/// </remarks>
	[DesignTimeVisible(false)]
	public class PropertyGridDataAccessorItem : TreeListViewItem, IPropertyDataAccessor, IWeakEventListener {

		/// <summary>
		/// The accessor now attached. It is null when the data context is not an IDataAccessor, and
		/// Detach sets it back to null.
		/// </summary>
		private IDataAccessor dataAccessor;
		/// <summary>
		/// Accessors that the data factory created for a property's value. This row owns them and
		/// disposes them in ReleaseChildren. For a category row this stays null, because the
		/// category's own accessors are not owned here.
		/// </summary>
		private IList<IPropertyDataAccessor> generatedProperties;
		/// <summary>
		/// The view set as ItemsSource. It is null whenever the row has no children.
		/// </summary>
		private DisposableListCollectionView childrenView;
		/// <summary>
		/// Only the IsPropertyGeneratorMetadataBound setter changes this flag, and that setter
		/// rebuilds the children when it does.
		/// </summary>
		private bool isPropertyGeneratorMetadataBound;
		/// <summary>
		/// Backing delegate for the explicit INotifyPropertyChanged event.
		/// OnDataAccessorPropertyChanged invokes it on the row's dispatcher thread, with the row as
		/// sender.
		/// </summary>
		private PropertyChangedEventHandler propertyChanged;

		static PropertyGridDataAccessorItem() {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyGridDataAccessorItem), new FrameworkPropertyMetadata(typeof(PropertyGridDataAccessorItem)));
		}

		/// <summary>Initializes a new instance of the <see cref="PropertyGridDataAccessorItem"/> class.</summary>
		public PropertyGridDataAccessorItem() {
			// Subscribed in the constructor, so Attach runs each time the items control assigns a
			// new item to this container.
			this.DataContextChanged += this.OnDataContextChanged;
		}

		/// <summary>
		/// Explicit implementation, so subscribers reach the event only through the interface.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
			add { this.propertyChanged += value; }
			remove { this.propertyChanged -= value; }
		}

		/// <summary>
		/// Detach runs first, so the row never listens to two accessors at once. Weak event
		/// managers are used, so the accessor does not keep the row alive. string.Empty subscribes
		/// to changes of every property.
		/// </summary>
		private void Attach(IDataAccessor accessor) {
			this.Detach();
			this.dataAccessor = accessor;
			if (accessor == null)
				return;

			IDataAccessorNotifier notifier = accessor as IDataAccessorNotifier;
			if (notifier != null)
				DataAccessorNotifierEventManager.AddListener(notifier, this);
			PropertyChangedEventManager.AddListener(accessor, this, string.Empty);

			// SetCurrentValue expands a category without replacing a binding or style setter on
			// IsExpanded.
			if ((accessor is ICategoryDataAccessor) && PropertyGrid.GetAreCategoriesAutoExpanded(this))
				this.SetCurrentValue(IsExpandedProperty, true);

			// This returns early if the metadata is not yet bound. PrepareContainerForItemOverride
			// sets the flag later, and that rebuilds the children then.
			this.UpdateChildren();
		}

		/// <summary>Releases the row's children, the accessors it created and its listeners, and those of its child rows.</summary>
		internal void Cleanup() {
			// ContainerFromIndex returns null for items with no realized container, so only
			// realized child rows are cleaned. Children are cleaned before this row disposes the
			// view they belong to.
			for (int index = 0; index < this.Items.Count; index++) {
				PropertyGridDataAccessorItem child = this.ItemContainerGenerator.ContainerFromIndex(index) as PropertyGridDataAccessorItem;
				if (child != null)
					child.Cleanup();
			}
			this.ReleaseChildren();
			this.Detach();
		}

		/// <summary>Releases a child row that no longer shows an item.</summary>
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			PropertyGridDataAccessorItem child = element as PropertyGridDataAccessorItem;
			// When the item is its own container, the row is not cleaned here, because the element
			// is the item itself rather than a generated row.
			if ((child != null) && (element != item))
				child.Cleanup();
			base.ClearContainerForItemOverride(element, item);
		}

		/// <summary>
		/// The field is cleared before the listeners are removed, so a second call finds null and
		/// returns at once.
		/// </summary>
		private void Detach() {
			IDataAccessor accessor = this.dataAccessor;
			this.dataAccessor = null;
			if (accessor == null)
				return;

			IDataAccessorNotifier notifier = accessor as IDataAccessorNotifier;
			if (notifier != null)
				DataAccessorNotifierEventManager.RemoveListener(notifier, this);
			PropertyChangedEventManager.RemoveListener(accessor, this, string.Empty);
		}

		/// <summary>
		/// Returns true to keep an item. An item that is not an accessor, or a grid with no filter,
		/// always keeps the child. The attached filter values are read on every call, so each
		/// refresh uses the current settings.
		/// </summary>
		private bool FilterChild(object item) {
			IDataAccessor accessor = item as IDataAccessor;
			IDataFilter dataFilter = PropertyGrid.GetDataFilter(this);
			// When empty accessors are filtered, the grid's filter is wrapped in
			// EmptyAccessorFilterGroup(false) as its inner filter, rather than being replaced.
			if (PropertyGrid.GetAreEmptyAccessorsFiltered(this))
				dataFilter = new EmptyAccessorFilterGroup(false) { DataFilter = dataFilter };
			// A filter that returns true excludes the accessor. For example, if
			// dataFilter.Filter(accessor) is true, this returns false and the child is hidden.
			return (accessor == null) || (dataFilter == null) || !dataFilter.Filter(accessor);
		}

		/// <summary>Creates the element that is used to display a child item.</summary>
		protected override DependencyObject GetContainerForItemOverride() {
			return new PropertyGridDataAccessorItem();
		}

		/// <summary>Returns whether <paramref name="item"/> is its own container.</summary>
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is PropertyGridDataAccessorItem;
		}

		/// <summary>Gets or sets whether <see cref="PropertyGeneratorMetadata"/> was given, so that the row can create its children.</summary>
		internal bool IsPropertyGeneratorMetadataBound {
			get { return this.isPropertyGeneratorMetadataBound; }
			set {
				// Setting the same value again does not rebuild the children.
				if (this.isPropertyGeneratorMetadataBound == value)
					return;
				this.isPropertyGeneratorMetadataBound = value;
				this.UpdateChildren();
			}
		}

		/// <summary>Lets the grid and the handlers of its <see cref="PropertyGrid.ItemContextMenuOpening"/> event set the row's context menu.</summary>
		protected override void OnContextMenuOpening(ContextMenuEventArgs e) {
			if (e == null)
				throw new ArgumentNullException("e");

			// The event bubbles through the parent rows as well; only the row it was opened on takes it
			PropertyGrid propertyGrid = this.OwnerGrid;
			if ((propertyGrid != null) && !e.Handled && (VisualTreeHelperExtended.GetCurrentOrAncestor(e.OriginalSource as DependencyObject, typeof(PropertyGridDataAccessorItem)) == this))
				propertyGrid.OnItemContextMenuOpening(this, e);

			base.OnContextMenuOpening(e);
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			this.Attach(e.NewValue as IDataAccessor);
		}

		/// <summary>
		/// A null or empty name means every property may have changed, so the children are rebuilt
		/// just as for "Value".
		/// </summary>
		private void OnDataAccessorPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.propertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));

			// A new value has other children
			if (string.IsNullOrEmpty(propertyName) || (propertyName == "Value"))
				this.UpdateChildren();
		}

		/// <summary>
		/// Walks up through each container's owning items control, from this row to its parent row
		/// and so on until it reaches the grid. Returns null when the row is not inside a
		/// PropertyGrid.
		/// </summary>
		private PropertyGrid OwnerGrid {
			get {
				DependencyObject element = this;
				while (element != null) {
					PropertyGrid propertyGrid = element as PropertyGrid;
					if (propertyGrid != null)
						return propertyGrid;
					element = ItemsControl.ItemsControlFromItemContainer(element);
				}
				return null;
			}
		}

		/// <summary>Passes the child rows the metadata to create their children with.</summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			PropertyGridDataAccessorItem child = element as PropertyGridDataAccessorItem;
			if (child != null) {
				// The metadata is set before the flag, so the child's UpdateChildren, run by the
				// flag's setter, already sees it. The flag is true only when the metadata is
				// non-null.
				child.PropertyGeneratorMetadata = this.PropertyGeneratorMetadata;
				child.IsPropertyGeneratorMetadataBound = (this.PropertyGeneratorMetadata != null);
			}
			base.PrepareContainerForItemOverride(element, item);
		}

		/// <summary>Gets or sets the settings the row creates the properties of its property's value with.</summary>
		internal PropertyGeneratorMetadata PropertyGeneratorMetadata { get; set; }

		/// <summary>
		/// Returns true only for the two managers that Attach registers with. Routed events are
		/// raised synchronously through Invoke. Property changes are queued with BeginInvoke at
		/// DataBind priority.
		/// </summary>
		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			if (managerType == typeof(DataAccessorNotifierEventManager)) {
				// Raise the accessor's event from the row, so that it reaches the grid
				RoutedEventArgs args = e as RoutedEventArgs;
				if ((args != null) && (args.RoutedEvent != null)) {
					if (this.Dispatcher.CheckAccess())
						this.RaiseEvent(args);
					else
						this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<RoutedEventArgs>(this.RaiseEvent), args);
				}
				return true;
			}
			if (managerType == typeof(PropertyChangedEventManager)) {
				PropertyChangedEventArgs args = e as PropertyChangedEventArgs;
				string propertyName = (args != null) ? args.PropertyName : null;
				// Only the property name is carried over to the dispatcher, not the event args.
				if (this.Dispatcher.CheckAccess())
					this.OnDataAccessorPropertyChanged(propertyName);
				else
					this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action<string>(this.OnDataAccessorPropertyChanged), propertyName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// ItemsSource is cleared before the view is disposed, so the row no longer shows a
		/// disposed view. Only the factory-created accessors are disposed; a category's accessors
		/// are left alone.
		/// </summary>
		private void ReleaseChildren() {
			if (this.childrenView != null) {
				this.ClearValue(ItemsSourceProperty);
				this.childrenView.Dispose();
				this.childrenView = null;
			}
			if (this.generatedProperties != null) {
				foreach (IPropertyDataAccessor property in this.generatedProperties) {
					IDisposable disposable = property as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				this.generatedProperties = null;
			}
		}

		/// <summary>
		/// This rebuilds the children from nothing each time. A category supplies its Accessors,
		/// but only if they form an IList, and those children are filtered and sorted. A property
		/// accessor with a DataFactory supplies the value's properties, which are sorted only. Any
		/// other accessor gets no children. With no children, ItemsSource stays cleared by
		/// ReleaseChildren.
		/// </summary>
		private void UpdateChildren() {
			if (!this.isPropertyGeneratorMetadataBound || (this.dataAccessor == null))
				return;
			this.ReleaseChildren();

			IList children = null;
			bool isCategory = false;
			ICategoryDataAccessor categoryDataAccessor = this.dataAccessor as ICategoryDataAccessor;
			IPropertyDataAccessor propertyDataAccessor = this.dataAccessor as IPropertyDataAccessor;
			PropertyGeneratorMetadata metadata = this.PropertyGeneratorMetadata;
			if (categoryDataAccessor != null) {
				children = categoryDataAccessor.Accessors as IList;
				isCategory = true;
			}
			else if ((propertyDataAccessor != null) && (metadata != null) && (metadata.DataFactory != null)) {
				// The options copy the grid's metadata. IsCategorized is false, so a value's
				// properties are not grouped. ParentAccessor links them to this property.
				DataFactoryOptions options = new DataFactoryOptions {
					AreAttachedPropertiesBrowsable = metadata.AreAttachedPropertiesBrowsable,
					AreInheritedPropertiesBrowsable = metadata.AreInheritedPropertiesBrowsable,
					BrowsableAttributes = PropertyGrid.ConvertEnumerableToTypedArray<Attribute>(metadata.BrowsableAttributes),
					CollectionDisplayMode = metadata.CollectionDisplayMode,
					IsCategorized = false,
					ParentAccessor = propertyDataAccessor,
					PropertyExpandability = metadata.PropertyExpandability
				};
				this.generatedProperties = metadata.DataFactory.GetProperties(propertyDataAccessor.Values, options);
				children = this.generatedProperties as IList;
			}
			if ((children == null) || (children.Count == 0))
				return;

			// Sort the children as the grid sorts its items; the children of a category are filtered as well
			this.childrenView = new DisposableListCollectionView(children);
			PropertyGrid propertyGrid = this.OwnerGrid;
			// DeferRefresh holds back the view's refresh until the block ends, so the filter and
			// sort apply in a single pass.
			using (this.childrenView.DeferRefresh()) {
				if (isCategory)
					this.childrenView.Filter = new Predicate<object>(this.FilterChild);
				// The attached SortComparer takes precedence. The grid's SortDescriptions are
				// copied only when no comparer is set.
				IComparer sortComparer = (IComparer)this.GetValue(PropertyGrid.SortComparerProperty);
				if (sortComparer != null)
					this.childrenView.CustomSort = sortComparer;
				else if (propertyGrid != null) {
					foreach (SortDescription sortDescription in propertyGrid.SortDescriptions)
						this.childrenView.SortDescriptions.Add(sortDescription);
				}
			}
			// This is assigned only after the filter and sorting are in place.
			this.ItemsSource = this.childrenView;
		}

		#region IPropertyDataAccessor (the row stands for its accessor)

		/// <summary>
		/// This is null for a category accessor, so the members below return their defaults: null,
		/// false, or a no-op.
		/// </summary>
		private IPropertyDataAccessor PropertyDataAccessor {
			get { return this.dataAccessor as IPropertyDataAccessor; }
		}

		string IDataAccessor.Description {
			get { return (this.dataAccessor != null) ? this.dataAccessor.Description : null; }
		}

		string IDataAccessor.DisplayName {
			get { return (this.dataAccessor != null) ? this.dataAccessor.DisplayName : null; }
		}

		PropertyGridSortImportance IDataAccessor.SortImportance {
			// With no accessor, the row sorts as PropertyGridSortImportance.Properties.
			get { return (this.dataAccessor != null) ? this.dataAccessor.SortImportance : PropertyGridSortImportance.Properties; }
		}

		void IPropertyDataAccessor.AddChild() {
			if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.AddChild();
		}

		bool IPropertyDataAccessor.CanAddChild {
			get { return (this.PropertyDataAccessor != null) && this.PropertyDataAccessor.CanAddChild; }
		}

		bool IPropertyDataAccessor.CanRemove {
			get { return (this.PropertyDataAccessor != null) && this.PropertyDataAccessor.CanRemove; }
		}

		bool IPropertyDataAccessor.CanReset {
			get { return (this.PropertyDataAccessor != null) && this.PropertyDataAccessor.CanReset; }
		}

		string IPropertyDataAccessor.Category {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.Category : null; }
		}

		TypeConverter IPropertyDataAccessor.Converter {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.Converter : null; }
		}

		bool IPropertyDataAccessor.IsLimitedToStandardValues {
			get { return (this.PropertyDataAccessor != null) && this.PropertyDataAccessor.IsLimitedToStandardValues; }
		}

		bool IPropertyDataAccessor.IsMergable {
			get { return (this.PropertyDataAccessor != null) && this.PropertyDataAccessor.IsMergable; }
		}

		bool IPropertyDataAccessor.IsModified {
			get { return (this.PropertyDataAccessor != null) && this.PropertyDataAccessor.IsModified; }
		}

		bool IPropertyDataAccessor.IsReadOnly {
			// This is the only flag that defaults to true: a row with no property accessor counts
			// as read-only.
			get { return (this.PropertyDataAccessor == null) || this.PropertyDataAccessor.IsReadOnly; }
		}

		DataTemplate IPropertyDataAccessor.NameTemplate {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.NameTemplate : null; }
		}

		object IPropertyDataAccessor.NameTemplateKey {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.NameTemplateKey : null; }
		}

		DataTemplateSelector IPropertyDataAccessor.NameTemplateSelector {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.NameTemplateSelector : null; }
		}

		void IPropertyDataAccessor.OnRemoved(IPropertyDataAccessor propertyDataAccessor) {
			if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.OnRemoved(propertyDataAccessor);
		}

		IPropertyDataAccessor IPropertyDataAccessor.Parent {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.Parent : null; }
		}

		void IPropertyDataAccessor.Refresh() {
			if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.Refresh();
		}

		void IPropertyDataAccessor.Remove() {
			if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.Remove();
		}

		void IPropertyDataAccessor.Reset() {
			if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.Reset();
		}

		IEnumerable IPropertyDataAccessor.StandardValues {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.StandardValues : null; }
		}

		IEnumerable<string> IPropertyDataAccessor.StandardValuesAsStrings {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.StandardValuesAsStrings : null; }
		}

		object IPropertyDataAccessor.Target {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.Target : null; }
		}

		object IPropertyDataAccessor.Value {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.Value : null; }
			// The assignment is dropped when the row has no property accessor.
			set { if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.Value = value; }
		}

		string IPropertyDataAccessor.ValueAsString {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.ValueAsString : null; }
			set { if (this.PropertyDataAccessor != null) this.PropertyDataAccessor.ValueAsString = value; }
		}

		string IPropertyDataAccessor.ValueName {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.ValueName : null; }
		}

		object[] IPropertyDataAccessor.Values {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.Values : null; }
		}

		DataTemplate IPropertyDataAccessor.ValueTemplate {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.ValueTemplate : null; }
		}

		object IPropertyDataAccessor.ValueTemplateKey {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.ValueTemplateKey : null; }
		}

		DataTemplateSelector IPropertyDataAccessor.ValueTemplateSelector {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.ValueTemplateSelector : null; }
		}

		Type IPropertyDataAccessor.ValueType {
			get { return (this.PropertyDataAccessor != null) ? this.PropertyDataAccessor.ValueType : null; }
		}

		#endregion
	}
}
