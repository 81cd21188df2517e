/*
 * A property grid built on TreeListView. A data factory turns the selected objects into data
 * accessors; the grid shows them in two default name and value columns, then filters and sorts
 * them through a collection view it owns. Most setting changes set a dirty flag and call
 * UpdateItemsSource, which rebuilds only when the grid is loaded, not suspended by BeginUpdate,
 * and auto-updating. A rebuild snapshots the settings on the UI thread and runs the factory on the
 * thread pool or inline. A generation counter drops results that a newer rebuild has overtaken.
 * Filter changes only refresh the existing view, through a coalesced dispatcher call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Markup;
using QuaneniaSoftware.Products.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;
using QuaneniaSoftware.Windows.Media.Animation;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Child content given in XAML goes into Properties. The StyleTypedProperty attributes tell
	/// designers which element types the cell and item container styles target.
	/// </summary>
	[ContentProperty("Properties")]
	[StyleTypedProperty(Property = "ValueCellContainerStyle", StyleTargetType = typeof(TreeListViewCell))]
	[StyleTypedProperty(Property = "NameCellContainerStyle", StyleTargetType = typeof(TreeListViewCell))]
	[StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(PropertyGridDataAccessorItem))]
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class PropertyGrid : TreeListView, ILogicalParent
	{
		/// <summary>
		/// Each CLR event here only adds or removes handlers on the matching bubbling routed event,
		/// so handlers attached on ancestors receive the same notifications.
		/// </summary>
		[Description("Occurs when a PropertyGrid item should display a context menu.")]
		public event EventHandler<ContextMenuItemRoutedEventArgs> ItemContextMenuOpening
		{
			add
			{
				AddHandler(PropertyGrid.ItemContextMenuOpeningEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyGrid.ItemContextMenuOpeningEvent, value);
			}
		}

		[Description("Occurs when an associated IPropertyDataAccessor is changed.")]
		public event EventHandler<PropertyDataAccessorChangedRoutedEventArgs> PropertyChanged
		{
			add
			{
				AddHandler(PropertyChangedEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyChangedEvent, value);
			}
		}

		[Description("Occurs when an associated IPropertyDataAccessor is changing.")]
		public event EventHandler<PropertyDataAccessorChangingRoutedEventArgs> PropertyChanging
		{
			add
			{
				AddHandler(PropertyChangingEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyChangingEvent, value);
			}
		}

		[Description("Occurs when a child was added to an associated IPropertyDataAccessor.")]
		public event EventHandler<PropertyDataAccessorChildAddedRoutedEventArgs> PropertyChildAdded
		{
			add
			{
				AddHandler(PropertyChildAddedEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyChildAddedEvent, value);
			}
		}

		[Description("Occurs when a child is being added to an associated IPropertyDataAccessor.")]
		public event EventHandler<PropertyDataAccessorChildAddingRoutedEventArgs> PropertyChildAdding
		{
			add
			{
				AddHandler(PropertyChildAddingEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyChildAddingEvent, value);
			}
		}

		[Description("Occurs when a child was removed from an associated IPropertyDataAccessor.")]
		public event EventHandler<PropertyDataAccessorChildRemovedRoutedEventArgs> PropertyChildRemoved
		{
			add
			{
				AddHandler(PropertyChildRemovedEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyChildRemovedEvent, value);
			}
		}

		[Description("Occurs when a child is being removed from an associated IPropertyDataAccessor.")]
		public event EventHandler<PropertyDataAccessorChildRemovingRoutedEventArgs> PropertyChildRemoving
		{
			add
			{
				AddHandler(PropertyChildRemovingEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyChildRemovingEvent, value);
			}
		}

		/// <summary>
		/// Raised from OnSelectedObjectsChanged with the grid as source. It is not raised when the
		/// change comes from setting SelectedObject.
		/// </summary>
		[Description("Occurs when the SelectedObjects property is changed.")]
		public event EventHandler<IEnumerablePropertyChangedRoutedEventArgs> SelectedObjectsChanged
		{
			add
			{
				AddHandler(PropertyGrid.SelectedObjectsChangedEvent, value);
			}
			remove
			{
				RemoveHandler(PropertyGrid.SelectedObjectsChangedEvent, value);
			}
		}

		/// <summary>
		/// The editor collections and Properties are created once per grid and never replaced. Any
		/// edit to them triggers an item-source rebuild.
		/// </summary>
		private CategoryEditorCollection _categoryEditors;

		/// <summary>
		/// View over the current accessors, owned by the grid. It is disposed and replaced on every
		/// rebuild, and is null when there is nothing to show.
		/// </summary>
		private DisposableListCollectionView _itemsSourceCollectionView;

		/// <summary>
		/// Default value of BrowsableAttributes: a one-element array shared by every grid that does
		/// not set its own value.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
		public static readonly IEnumerable<Attribute> DefaultBrowsableAttributes;

		/// <summary>
		/// Default MiscCategoryTitle, read from the string table when the type is initialised.
		/// </summary>
		public static readonly string DefaultMiscCategoryTitle;

		/// <summary>
		/// Half a second, used as the default SummaryTransitionDuration.
		/// </summary>
		public static readonly Duration DefaultSummaryTransitionDuration;

		/// <summary>
		/// Set by the first Loaded event. Nothing here clears it, so later Loaded events never
		/// rebuild again.
		/// </summary>
		private bool _isLoaded;

		/// <summary>
		/// Dirty flag. It is set before each UpdateItemsSource call, so a rebuild skipped because
		/// the grid is not loaded, is suspended or is not auto-updating still runs at the next
		/// chance. It is cleared as soon as a rebuild starts.
		/// </summary>
		private bool _itemsSourceUpdateRequired;

		/// <summary>
		/// Accessors declared on the grid itself. They are passed to the factory with every build
		/// and merged into the logical children.
		/// </summary>
		private PropertyDataAccessorCollection _properties;

		private PropertyEditorCollection _propertyEditors;

		/// <summary>
		/// Built once in the constructor and exposed as SortDescriptions. UpdateSorting copies it
		/// into the view.
		/// </summary>
		private SortDescriptionCollection _sortDescriptions;

		/// <summary>
		/// Reentrancy guard for the SelectedObject/SelectedObjects pair, so setting one from the
		/// other's callback does not bounce back.
		/// </summary>
		private bool _updatingSelectedObjectsCollection;

		/// <summary>
		/// Number of refresh requests waiting on the dispatcher. The first queued callback to run
		/// resets it to zero, and the rest then do nothing.
		/// </summary>
		private int _pendingRefreshCount;

		/// <summary>
		/// Generation number of the latest rebuild. It is stamped onto that rebuild's state so
		/// older results can be recognised and dropped.
		/// </summary>
		private long _updateItemsSourceCounter;

		/// <summary>
		/// Nesting depth of BeginUpdate calls. While it is above zero, rebuilds and view refreshes
		/// are skipped.
		/// </summary>
		private int _viewRefreshSuppressionCount;

		/// <summary>
		/// Default sorting is category name first, then property name, both ascending. The member
		/// names come from the string table.
		/// </summary>
		private static SortDescription DefaultCategorySortDescription;

		private static SortDescription DefaultPropertySortDescription;

		public static readonly RoutedEvent ItemContextMenuOpeningEvent;

		public static readonly RoutedEvent PropertyChangedEvent;

		public static readonly RoutedEvent PropertyChangingEvent;

		public static readonly RoutedEvent PropertyChildAddedEvent;

		public static readonly RoutedEvent PropertyChildAddingEvent;

		public static readonly RoutedEvent PropertyChildRemovedEvent;

		public static readonly RoutedEvent PropertyChildRemovingEvent;

		public static readonly RoutedEvent SelectedObjectsChangedEvent;

		/// <summary>
		/// Properties registered with RegisterAttached can also be set on other elements through
		/// the static Get/Set pairs below. Those flagged Inherits flow down to descendants in the
		/// element tree.
		/// </summary>
		public static readonly DependencyProperty AreAttachedPropertiesBrowsableProperty;

		public static readonly DependencyProperty AreCategoriesAutoExpandedProperty;

		public static readonly DependencyProperty AreDefaultColumnsResizableProperty;

		public static readonly DependencyProperty AreDefaultSortDescriptionsEnabledProperty;

		public static readonly DependencyProperty AreEmptyAccessorsFilteredProperty;

		public static readonly DependencyProperty AreInheritedPropertiesBrowsableProperty;

		public static readonly DependencyProperty AreNestedCategoriesSupportedProperty;

		public static readonly DependencyProperty BrowsableAttributesProperty;

		public static readonly DependencyProperty CollectionDisplayModeProperty;

		public static readonly DependencyProperty DataFactoryProperty;

		public static readonly DependencyProperty DataFilterProperty;

		public static readonly DependencyProperty EmptyTemplateProperty;

		public static readonly DependencyProperty EmptyTemplateSelectorProperty;

		public static readonly DependencyProperty IsAsynchronousProperty;

		public static readonly DependencyProperty IsCategorizedProperty;

		public static readonly DependencyProperty IsItemDefaultContextMenuEnabledProperty;

		public static readonly DependencyProperty IsItemsSourceAutoUpdatedProperty;

		public static readonly DependencyProperty IsReadOnlyProperty;

		public static readonly DependencyProperty IsSummaryResizableProperty;

		public static readonly DependencyProperty IsSummaryVisibleProperty;

		public static readonly DependencyProperty MiscCategoryTitleProperty;

		public static readonly DependencyProperty ModifiedPropertyDisplayModeProperty;

		public static readonly DependencyProperty NameCellContainerStyleProperty;

		public static readonly DependencyProperty NameTemplateSelectorProperty;

		public static readonly DependencyProperty PropertyExpandabilityProperty;

		public static readonly DependencyProperty SelectedObjectProperty;

		public static readonly DependencyProperty SelectedObjectsProperty;

		public static readonly DependencyProperty SortComparerProperty;

		public static readonly DependencyProperty SummaryCanAutoSizeProperty;

		public static readonly DependencyProperty SummaryHeightProperty;

		public static readonly DependencyProperty SummaryTemplateProperty;

		public static readonly DependencyProperty SummaryTemplateSelectorProperty;

		public static readonly DependencyProperty SummaryTransitionDurationProperty;

		public static readonly DependencyProperty SummaryTransitionSelectorProperty;

		public static readonly DependencyProperty ValueCellContainerStyleProperty;

		public static readonly DependencyProperty ValueTemplateSelectorProperty;

		private static RoutedCommand _addPropertyChildCommand;

		private static RoutedCommand _removePropertyChildCommand;

		private static RoutedUICommand _resetPropertyValueCommand;

		/// <summary>
		/// Unlike the other commands, this one gets no class command binding in the static
		/// constructor.
		/// </summary>
		private static RoutedCommand _showPropertyDialog;

		private static RoutedUICommand _toggleSummaryVisibility;

		private static TypeConverter _typeConverter;

		/// <summary>
		/// Commands are created once in the static constructor, and every grid shares the same
		/// instances.
		/// </summary>
		public static RoutedCommand AddPropertyChildCommand
		{
			get
			{
				return PropertyGrid._addPropertyChildCommand;
			}
		}

		public static RoutedCommand RemovePropertyChildCommand
		{
			get
			{
				return PropertyGrid._removePropertyChildCommand;
			}
		}

		public static RoutedUICommand ResetPropertyValueCommand
		{
			get
			{
				return PropertyGrid._resetPropertyValueCommand;
			}
		}

		/// <summary>
		/// The obsolete aliases return the same command instances, so bindings on either name reach
		/// the same handlers.
		/// </summary>
		[Obsolete("This command is obsolete, use ResetPropertyValueCommand instead.")]
		public static RoutedUICommand ResetPropertyValue
		{
			get
			{
				return PropertyGrid._resetPropertyValueCommand;
			}
		}

		public static RoutedCommand ShowPropertyDialogCommand
		{
			get
			{
				return PropertyGrid._showPropertyDialog;
			}
		}

		public static RoutedUICommand ToggleSummaryVisibilityCommand
		{
			get
			{
				return PropertyGrid._toggleSummaryVisibility;
			}
		}

		[Obsolete("This command is obsolete, use ToggleSummaryVisibilityCommand instead.")]
		public static RoutedUICommand ToggleSummaryVisibility
		{
			get
			{
				return PropertyGrid._toggleSummaryVisibility;
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static PropertyGrid()
		{
			// These defaults must be assigned before the registrations below that use them
			// (BrowsableAttributes, MiscCategoryTitle, SummaryTransitionDuration). Otherwise those
			// properties would register with null or default(Duration) as their default.
			DefaultBrowsableAttributes = new Attribute[]
			{
				BrowsableAttribute.Yes
			};
			// Every dependency property, routed event and command name comes from an SR string
			// lookup rather than a literal.
			DefaultMiscCategoryTitle = SR.GetString(SRName.UIPropertyGridMiscCategoryTitle);
			DefaultSummaryTransitionDuration = new Duration(TimeSpan.FromMilliseconds(500.0));
			PropertyGrid.DefaultCategorySortDescription = new SortDescription(SR.GetString(SRName.UIPropertyGridCategoryNameMember), ListSortDirection.Ascending);
			PropertyGrid.DefaultPropertySortDescription = new SortDescription(SR.GetString(SRName.UIPropertyGridPropertyNameMember), ListSortDirection.Ascending);
			PropertyGrid.ItemContextMenuOpeningEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_ItemContextMenuOpening), RoutingStrategy.Bubble, typeof(EventHandler<ContextMenuItemRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.PropertyChangedEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_PropertyChanged), RoutingStrategy.Bubble, typeof(EventHandler<PropertyDataAccessorChangedRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.PropertyChangingEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_PropertyChanging), RoutingStrategy.Bubble, typeof(EventHandler<PropertyDataAccessorChangingRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.PropertyChildAddedEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_PropertyChildAdded), RoutingStrategy.Bubble, typeof(EventHandler<PropertyDataAccessorChildAddedRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.PropertyChildAddingEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_PropertyChildAdding), RoutingStrategy.Bubble, typeof(EventHandler<PropertyDataAccessorChildAddingRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.PropertyChildRemovedEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_PropertyChildRemoved), RoutingStrategy.Bubble, typeof(EventHandler<PropertyDataAccessorChildRemovedRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.PropertyChildRemovingEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_PropertyChildRemoving), RoutingStrategy.Bubble, typeof(EventHandler<PropertyDataAccessorChildRemovingRoutedEventArgs>), typeof(PropertyGrid));
			PropertyGrid.SelectedObjectsChangedEvent = EventManager.RegisterRoutedEvent(SR.GetString(SRName.Event_SelectedObjectsChanged), RoutingStrategy.Bubble, typeof(EventHandler<IEnumerablePropertyChangedRoutedEventArgs>), typeof(PropertyGrid));
			// Properties whose change alters which accessors are built get a callback that marks
			// the source dirty and tries a rebuild. AreEmptyAccessorsFiltered and DataFilter only
			// refresh the view, and SortComparer only re-sorts.
			PropertyGrid.AreAttachedPropertiesBrowsableProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_AreAttachedPropertiesBrowsable), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(PropertyGrid.OnAreAttachedPropertiesBrowsableChanged)));
			// AreCategoriesAutoExpanded has no callback; here it is only stored and inherited.
			PropertyGrid.AreCategoriesAutoExpandedProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_AreCategoriesAutoExpanded), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
			PropertyGrid.AreDefaultColumnsResizableProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_AreDefaultColumnsResizable), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true));
			PropertyGrid.AreDefaultSortDescriptionsEnabledProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_AreDefaultSortDescriptionsEnabled), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(PropertyGrid.OnAreDefaultSortDescriptionsEnabledChanged)));
			PropertyGrid.AreEmptyAccessorsFilteredProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_AreEmptyAccessorsFiltered), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(PropertyGrid.OnAreEmptyAccessorsFilteredChanged)));
			PropertyGrid.AreInheritedPropertiesBrowsableProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_AreInheritedPropertiesBrowsable), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(PropertyGrid.OnAreInheritedPropertiesBrowsableChanged)));
			PropertyGrid.AreNestedCategoriesSupportedProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_AreNestedCategoriesSupported), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(PropertyGrid.OnIsNestedCategoriesSupportedChanged)));
			PropertyGrid.BrowsableAttributesProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_BrowsableAttributes), typeof(IEnumerable<Attribute>), typeof(PropertyGrid), new FrameworkPropertyMetadata(PropertyGrid.DefaultBrowsableAttributes, new PropertyChangedCallback(PropertyGrid.OnBrowsableAttributesChanged)));
			PropertyGrid.CollectionDisplayModeProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_CollectionDisplayMode), typeof(PropertyGridCollectionDisplayMode), typeof(PropertyGrid), new FrameworkPropertyMetadata(PropertyGridCollectionDisplayMode.Default, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(PropertyGrid.OnCollectionDisplayModeChanged)));
			// The coerce callback replaces null with a new TypeDescriptorFactory, but only on a
			// PropertyGrid. On other elements the attached value can stay null.
			PropertyGrid.DataFactoryProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_DataFactory), typeof(IDataFactory), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PropertyGrid.OnDataFactoryChanged), new CoerceValueCallback(PropertyGrid.CoerceDataFactoryProperty)));
			PropertyGrid.DataFilterProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_DataFilter), typeof(IDataFilter), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(PropertyGrid.OnDataFilterPropertyChanged)));
			PropertyGrid.EmptyTemplateProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_EmptyTemplate), typeof(DataTemplate), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			PropertyGrid.EmptyTemplateSelectorProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_EmptyTemplateSelector), typeof(DataTemplateSelector), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			PropertyGrid.IsAsynchronousProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_IsAsynchronous), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
			// Binds two-way by default, so a toggle bound to IsCategorized writes back without
			// needing Mode=TwoWay.
			PropertyGrid.IsCategorizedProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_IsCategorized), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(PropertyGrid.OnIsCategorizedChanged)));
			PropertyGrid.IsItemDefaultContextMenuEnabledProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_IsItemDefaultContextMenuEnabled), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
			// No change callback is registered. Switching auto-update back on therefore does not
			// rebuild by itself: a pending dirty flag waits for the next change or for Refresh.
			PropertyGrid.IsItemsSourceAutoUpdatedProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_IsItemsSourceAutoUpdated), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true));
			PropertyGrid.IsReadOnlyProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_IsReadOnly), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
			PropertyGrid.IsSummaryResizableProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_IsSummaryResizable), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true));
			PropertyGrid.IsSummaryVisibleProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_IsSummaryVisible), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(true));
			PropertyGrid.MiscCategoryTitleProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_MiscCategoryTitle), typeof(string), typeof(PropertyGrid), new FrameworkPropertyMetadata(PropertyGrid.DefaultMiscCategoryTitle, new PropertyChangedCallback(PropertyGrid.OnMiscCategoryTitleChanged)));
			PropertyGrid.ModifiedPropertyDisplayModeProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_ModifiedPropertyDisplayMode), typeof(ModifiedPropertyDisplayMode), typeof(PropertyGrid), new FrameworkPropertyMetadata(ModifiedPropertyDisplayMode.BoldValue));
			PropertyGrid.NameCellContainerStyleProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_NameCellContainerStyle), typeof(Style), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			// Name and value template selectors are coerced from null to selectors built for this
			// grid. The constructor forces the first coercion.
			PropertyGrid.NameTemplateSelectorProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_NameTemplateSelector), typeof(DataTemplateSelector), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(PropertyGrid.CoerceNameTemplateSelectorProperty)));
			PropertyGrid.PropertyExpandabilityProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_PropertyExpandability), typeof(PropertyGridPropertyExpandability), typeof(PropertyGrid), new FrameworkPropertyMetadata(PropertyGridPropertyExpandability.Default, new PropertyChangedCallback(PropertyGrid.OnPropertyExpandabilityChanged)));
			PropertyGrid.SelectedObjectProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SelectedObject), typeof(object), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PropertyGrid.OnSelectedObjectChanged)));
			PropertyGrid.SelectedObjectsProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SelectedObjects), typeof(IEnumerable), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PropertyGrid.OnSelectedObjectsChanged)));
			PropertyGrid.SortComparerProperty = DependencyProperty.RegisterAttached(SR.GetString(SRName.CProp_SortComparer), typeof(IComparer), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(PropertyGrid.OnSortComparerChanged)));
			PropertyGrid.SummaryCanAutoSizeProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SummaryCanAutoSize), typeof(bool), typeof(PropertyGrid), new FrameworkPropertyMetadata(false));
			PropertyGrid.SummaryHeightProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SummaryHeight), typeof(double), typeof(PropertyGrid), new FrameworkPropertyMetadata(75.0));
			PropertyGrid.SummaryTemplateProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SummaryTemplate), typeof(DataTemplate), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			PropertyGrid.SummaryTemplateSelectorProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SummaryTemplateSelector), typeof(DataTemplateSelector), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			PropertyGrid.SummaryTransitionDurationProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SummaryTransitionDuration), typeof(Duration), typeof(PropertyGrid), new FrameworkPropertyMetadata(PropertyGrid.DefaultSummaryTransitionDuration));
			PropertyGrid.SummaryTransitionSelectorProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_SummaryTransitionSelector), typeof(TransitionSelector), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			PropertyGrid.ValueCellContainerStyleProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_ValueCellContainerStyle), typeof(Style), typeof(PropertyGrid), new FrameworkPropertyMetadata(null));
			PropertyGrid.ValueTemplateSelectorProperty = DependencyProperty.Register(SR.GetString(SRName.Prop_ValueTemplateSelector), typeof(DataTemplateSelector), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(PropertyGrid.CoerceValueTemplateSelectorProperty)));
			// Add, remove and show-dialog are plain RoutedCommands. Reset and toggle are
			// RoutedUICommands whose display text comes from the string table.
			PropertyGrid._addPropertyChildCommand = new RoutedCommand(SR.GetString(SRName.Command_AddPropertyChild), typeof(PropertyGrid));
			PropertyGrid._removePropertyChildCommand = new RoutedCommand(SR.GetString(SRName.Command_RemovePropertyChild), typeof(PropertyGrid));
			PropertyGrid._resetPropertyValueCommand = new RoutedUICommand(SR.GetString(SRName.UIPropertyGridContextMenuResetPropertyValueText), SR.GetString(SRName.Command_ResetPropertyValue), typeof(PropertyGrid));
			PropertyGrid._showPropertyDialog = new RoutedCommand(SR.GetString(SRName.Command_ShowPropertyDialog), typeof(PropertyGrid));
			PropertyGrid._toggleSummaryVisibility = new RoutedUICommand(SR.GetString(SRName.UIPropertyGridContextMenuToggleSummaryVisibilityText), SR.GetString(SRName.Command_ToggleSummaryVisibility), typeof(PropertyGrid));
			// The default style key points at this type, so the PropertyGrid style is looked up
			// instead of the TreeListView one.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyGrid), new FrameworkPropertyMetadata(typeof(PropertyGrid)));
			// Class command bindings apply to every grid. Each static handler casts the sender and
			// forwards to a protected virtual method that subclasses may override.
			CommandManager.RegisterClassCommandBinding(typeof(PropertyGrid), new CommandBinding(PropertyGrid.AddPropertyChildCommand, new ExecutedRoutedEventHandler(PropertyGrid.OnAddPropertyChildCommand), new CanExecuteRoutedEventHandler(PropertyGrid.CanExecuteAddPropertyChildCommand)));
			CommandManager.RegisterClassCommandBinding(typeof(PropertyGrid), new CommandBinding(PropertyGrid.RemovePropertyChildCommand, new ExecutedRoutedEventHandler(PropertyGrid.OnRemovePropertyChildCommand), new CanExecuteRoutedEventHandler(PropertyGrid.CanExecuteRemovePropertyChildCommand)));
			CommandManager.RegisterClassCommandBinding(typeof(PropertyGrid), new CommandBinding(PropertyGrid.ResetPropertyValueCommand, new ExecutedRoutedEventHandler(PropertyGrid.OnResetPropertyValueCommand), new CanExecuteRoutedEventHandler(PropertyGrid.CanExecuteResetPropertyValueCommand)));
			// With no CanExecute handler, the command binding treats the toggle as always
			// executable, even on a read-only grid.
			CommandManager.RegisterClassCommandBinding(typeof(PropertyGrid), new CommandBinding(PropertyGrid.ToggleSummaryVisibilityCommand, new ExecutedRoutedEventHandler(PropertyGrid.OnToggleSummaryVisibilityCommand)));
			// Class handlers run before instance handlers and forward each routed event to an
			// empty protected virtual hook. SelectedObjectsChanged has no class handler.
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.ItemContextMenuOpeningEvent, new EventHandler<ContextMenuItemRoutedEventArgs>(PropertyGrid.OnItemContextMenuOpeningEvent));
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.PropertyChangedEvent, new EventHandler<PropertyDataAccessorChangedRoutedEventArgs>(PropertyGrid.OnPropertyChangedEvent));
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.PropertyChangingEvent, new EventHandler<PropertyDataAccessorChangingRoutedEventArgs>(PropertyGrid.OnPropertyChangingEvent));
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.PropertyChildAddedEvent, new EventHandler<PropertyDataAccessorChildAddedRoutedEventArgs>(PropertyGrid.OnPropertyChildAddedEvent));
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.PropertyChildAddingEvent, new EventHandler<PropertyDataAccessorChildAddingRoutedEventArgs>(PropertyGrid.OnPropertyChildAddingEvent));
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.PropertyChildRemovedEvent, new EventHandler<PropertyDataAccessorChildRemovedRoutedEventArgs>(PropertyGrid.OnPropertyChildRemovedEvent));
			EventManager.RegisterClassHandler(typeof(PropertyGrid), PropertyGrid.PropertyChildRemovingEvent, new EventHandler<PropertyDataAccessorChildRemovingRoutedEventArgs>(PropertyGrid.OnPropertyChildRemovingEvent));
			// Per-type focus actions keyed by control type. Text boxes get their text selected,
			// toggle buttons may also change state, and any other element is just focused. The
			// dictionary is publicly mutable, so entries can be added or replaced.
			PropertyGrid.TextInputFocusDelegates = new Dictionary<Type, Action<UIElement, TextCompositionEventArgs>>();
			PropertyGrid.TextInputFocusDelegates.Add(typeof(System.Windows.Controls.TextBox), new Action<UIElement, TextCompositionEventArgs>(PropertyGrid.FocusTextBox));
			PropertyGrid.TextInputFocusDelegates.Add(typeof(System.Windows.Controls.Primitives.ToggleButton), new Action<UIElement, TextCompositionEventArgs>(PropertyGrid.FocusToggleButton));
			PropertyGrid.TextInputFocusDelegates.Add(typeof(UIElement), new Action<UIElement, TextCompositionEventArgs>(PropertyGrid.FocusUIElement));
			// Shared by all grids: assigning CollectionConverter replaces it for every instance at
			// once.
			PropertyGrid.CollectionConverter = new ExpandableCollectionConverter();
		}

		/// <summary>
		/// Each owned collection is created and subscribed before the default columns and sorting
		/// are built. The dirty flag is set so the first Loaded event performs the initial build.
		/// </summary>
		public PropertyGrid()
		{
			this._categoryEditors = new CategoryEditorCollection();
            _categoryEditors.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnCategoryEditorsCollectionChanged);
			this._propertyEditors = new PropertyEditorCollection();
            _propertyEditors.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnPropertyEditorsCollectionChanged);
			this._properties = new PropertyDataAccessorCollection(this);
            _properties.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnPropertiesCollectionChanged);
			this.CreateDefaultColumns();
			// Runs during construction, before any XAML attribute is applied, so it normally sees
			// the default true for AreDefaultSortDescriptionsEnabled. Later changes go through
			// that property's callback instead.
			this.CreateDefaultSorting();
			this._itemsSourceUpdateRequired = true;
			base.Loaded += this.OnLoaded;
			// Coerce callbacks run only when a value changes or CoerceValue is called. These calls
			// install the default factory and template selectors on a new grid.
			base.CoerceValue(PropertyGrid.DataFactoryProperty);
			base.CoerceValue(PropertyGrid.NameTemplateSelectorProperty);
			base.CoerceValue(PropertyGrid.ValueTemplateSelectorProperty);
		}

		/// <summary>
		/// These explicit ILogicalParent members expose the protected FrameworkElement
		/// logical-child methods to code that holds the grid through the interface.
		/// </summary>
		void ILogicalParent.AddLogicalChild(object child)
		{
			base.AddLogicalChild(child);
		}

		void ILogicalParent.RemoveLogicalChild(object child)
		{
			base.RemoveLogicalChild(child);
		}

		/// <summary>
		/// Automatic entry point for rebuilds. When IsItemsSourceAutoUpdated is false it does
		/// nothing, leaving the dirty flag set for an explicit Refresh.
		/// </summary>
		private void UpdateItemsSource()
		{
			if (!this.IsItemsSourceAutoUpdated)
			{
				return;
			}
			this.UpdateItemsSourceCore();
		}

		/// <summary>
		/// The static CanExecute and Executed wrappers ignore senders that are not PropertyGrids;
		/// otherwise they forward the args to the instance method.
		/// </summary>
		private static void CanExecuteAddPropertyChildCommand(object sender, CanExecuteRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.CanExecuteAddPropertyChild(args);
			}
		}

		private static void CanExecuteRemovePropertyChildCommand(object sender, CanExecuteRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.CanExecuteRemovePropertyChild(args);
			}
		}

		private static void CanExecuteResetPropertyValueCommand(object sender, CanExecuteRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.CanExecuteResetPropertyValue(args);
			}
		}

		private static object CoerceDataFactoryProperty(DependencyObject d, object value)
		{
			if (value == null && d is PropertyGrid)
			{
				return new TypeDescriptorFactory();
			}
			return value;
		}

		private static object CoerceNameTemplateSelectorProperty(DependencyObject d, object value)
		{
			return value ?? new NameTemplateSelector(d as PropertyGrid);
		}

		private static object CoerceValueTemplateSelectorProperty(DependencyObject d, object value)
		{
			return value ?? new ValueTemplateSelector(d as PropertyGrid);
		}

		/// <summary>
		/// Copies the sequence into a fresh array, or returns null for a null sequence. The worker
		/// thread then gets a snapshot rather than the live collection.
		/// </summary>
		internal static object[] ConvertEnumerableToObjectArray(IEnumerable enumerable)
		{
			if (enumerable == null)
			{
				return null;
			}
			List<object> list = new List<object>();
			foreach (object item in enumerable)
			{
				list.Add(item);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Same snapshot for a typed sequence. The enumerator is disposed once copying ends.
		/// </summary>
		internal static TValue[] ConvertEnumerableToTypedArray<TValue>(IEnumerable<TValue> enumerable)
		{
			if (enumerable == null)
			{
				return null;
			}
			List<TValue> list = new List<TValue>();
			using (IEnumerator<TValue> enumerator = enumerable.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TValue item = enumerator.Current;
					list.Add(item);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Reads every option from dependency properties, which only the grid's dispatcher thread
		/// may read. That is why UpdateItemsSourceCore builds the options before any work is
		/// queued.
		/// </summary>
		private DataFactoryOptions CreateDataFactoryOptions()
		{
			return new DataFactoryOptions
			{
				AreAttachedPropertiesBrowsable = this.AreAttachedPropertiesBrowsable,
				AreInheritedPropertiesBrowsable = new bool?(this.AreInheritedPropertiesBrowsable),
				AreNestedCategoriesSupported = this.AreNestedCategoriesSupported,
				BrowsableAttributes = PropertyGrid.ConvertEnumerableToTypedArray<Attribute>(this.BrowsableAttributes),
				CategoryEditors = this.CategoryEditors.ToArray(),
				CollectionDisplayMode = this.CollectionDisplayMode,
				IsCategorized = this.IsCategorized,
				MiscCategoryTitle = this.MiscCategoryTitle,
				ParentAccessor = null,
				Properties = Properties.ToArray(),
				PropertyExpandability = this.PropertyExpandability
			};
		}

		/// <summary>
		/// The name column's resizability, cell container style and template selector are bound to
		/// the grid's own properties by name, so later changes to them reach the column. Both
		/// columns have a minimum width of 25.
		/// </summary>
		private void CreateDefaultColumns()
		{
			TreeListViewColumnCollection columns = new TreeListViewColumnCollection();
			TreeListViewColumn treeListViewColumn = new TreeListViewColumn
			{
				Header = SR.GetString(SRName.UIPropertyGridDefaultColumnNameHeader),
				MinWidth = 25.0
			};
			BindingOperations.SetBinding(treeListViewColumn, TreeListViewColumn.IsResizableProperty, new Binding(SR.GetString(SRName.Prop_AreDefaultColumnsResizable))
			{
				Source = this
			});
			BindingOperations.SetBinding(treeListViewColumn, TreeListViewColumn.CellContainerStyleProperty, new Binding(SR.GetString(SRName.Prop_NameCellContainerStyle))
			{
				Source = this
			});
			BindingOperations.SetBinding(treeListViewColumn, TreeListViewColumn.CellTemplateSelectorProperty, new Binding(SR.GetString(SRName.Prop_NameTemplateSelector))
			{
				Source = this
			});
			columns.Add(treeListViewColumn);
			// The value column is never resizable; only its style and template selector follow the
			// grid.
			TreeListViewColumn treeListViewColumn2 = new TreeListViewColumn
			{
				Header = SR.GetString(SRName.UIPropertyGridDefaultColumnValueHeader),
				MinWidth = 25.0,
				IsResizable = false
			};
			BindingOperations.SetBinding(treeListViewColumn2, TreeListViewColumn.CellContainerStyleProperty, new Binding(SR.GetString(SRName.Prop_ValueCellContainerStyle))
			{
				Source = this
			});
			BindingOperations.SetBinding(treeListViewColumn2, TreeListViewColumn.CellTemplateSelectorProperty, new Binding(SR.GetString(SRName.Prop_ValueTemplateSelector))
			{
				Source = this
			});
			columns.Add(treeListViewColumn2);
			this.Columns = columns;
		}

		/// <summary>
		/// If AreDefaultSortDescriptionsEnabled is true at this point, the collection starts with
		/// category then property ordering. Any later change to the collection re-sorts the view
		/// through UpdateSorting.
		/// </summary>
		private void CreateDefaultSorting()
		{
			this._sortDescriptions = ((!this.AreDefaultSortDescriptionsEnabled) ? new SortDescriptionCollection() : new SortDescriptionCollection
			{
				PropertyGrid.DefaultCategorySortDescription,
				PropertyGrid.DefaultPropertySortDescription
			});
			((INotifyCollectionChanged)this._sortDescriptions).CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnSortDescriptionsCollectionChanged);
		}

		/// <summary>
		/// Filter predicate for the view; true keeps the item. Items that are not IDataAccessors
		/// always stay. An accessor is dropped when the chosen filter's Filter returns true. With
		/// empty-accessor filtering on, the user's DataFilter (even a null one) is wrapped in an
		/// EmptyAccessorFilterGroup that is built anew for each item.
		/// </summary>
		private bool FilterItemsSource(object item)
		{
			IDataAccessor dataAccessor = item as IDataAccessor;
			IDataFilter dataFilter;
			if (this.AreEmptyAccessorsFiltered)
			{
				dataFilter = new EmptyAccessorFilterGroup(false)
				{
					DataFilter = this.DataFilter
				};
			}
			else
			{
				if (this.DataFilter == null)
				{
					return true;
				}
				dataFilter = this.DataFilter;
			}
			return dataAccessor == null || !dataFilter.Filter(dataAccessor);
		}

		private static void OnAddPropertyChildCommand(object sender, ExecutedRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.OnAddPropertyChild(args);
			}
		}

		/// <summary>
		/// Attached properties may change on other elements, so non-grid senders are ignored. On a
		/// grid, the change marks the source dirty and tries a rebuild.
		/// </summary>
		private static void OnAreAttachedPropertiesBrowsableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		/// <summary>
		/// Removes both defaults wherever they are, then inserts property and then category at
		/// index 0, giving category, property, then any user entries. For example, [Cat, Prop, X]
		/// becomes [X] when disabled and [Cat, Prop, X] again when enabled. Each edit re-sorts at
		/// once; the Begin/EndUpdate pair only holds off rebuilds and refreshes.
		/// </summary>
		private static void OnAreDefaultSortDescriptionsEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.BeginUpdate();
				try
				{
					propertyGrid.SortDescriptions.Remove(PropertyGrid.DefaultCategorySortDescription);
					propertyGrid.SortDescriptions.Remove(PropertyGrid.DefaultPropertySortDescription);
					if ((bool)args.NewValue)
					{
						propertyGrid.SortDescriptions.Insert(0, PropertyGrid.DefaultPropertySortDescription);
						propertyGrid.SortDescriptions.Insert(0, PropertyGrid.DefaultCategorySortDescription);
					}
				}
				finally
				{
					propertyGrid.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Only a view refresh is needed, because FilterItemsSource reads AreEmptyAccessorsFiltered
		/// every time it runs.
		/// </summary>
		private static void OnAreEmptyAccessorsFilteredChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.QueueItemsSourceRefresh();
			}
		}

		private static void OnAreInheritedPropertiesBrowsableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		private static void OnIsNestedCategoriesSupportedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		/// <summary>
		/// Category editors are part of the factory options, so adding or removing one rebuilds the
		/// source.
		/// </summary>
		private void OnCategoryEditorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			this._itemsSourceUpdateRequired = true;
			this.UpdateItemsSource();
		}

		private static void OnBrowsableAttributesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		private static void OnCollectionDisplayModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		private static void OnDataFactoryChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		private void OnDataFilterChanged(object sender, RoutedEventArgs args)
		{
			this.QueueItemsSourceRefresh();
		}

		/// <summary>
		/// Moves the FilterChanged subscription and the logical-child link from the old filter to
		/// the new one. The grid then hears criteria changes only from the current filter and
		/// refreshes the view.
		/// </summary>
		private static void OnDataFilterPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid == null)
			{
				return;
			}
			IDataFilter oldDataFilter = args.OldValue as IDataFilter;
			if (oldDataFilter != null)
			{
				oldDataFilter.FilterChanged -= new EventHandler<RoutedEventArgs>(propertyGrid.OnDataFilterChanged);
				propertyGrid.RemoveLogicalChild(oldDataFilter);
			}
			IDataFilter newDataFilter = args.NewValue as IDataFilter;
			if (newDataFilter != null)
			{
				propertyGrid.AddLogicalChild(newDataFilter);
				newDataFilter.FilterChanged += new EventHandler<RoutedEventArgs>(propertyGrid.OnDataFilterChanged);
			}
			propertyGrid.QueueItemsSourceRefresh();
		}

		private static void OnIsCategorizedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid._itemsSourceUpdateRequired = true;
			propertyGrid.UpdateItemsSource();
		}

		private static void OnItemContextMenuOpeningEvent(object sender, ContextMenuItemRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnItemContextMenuOpening(e);
		}

		/// <summary>
		/// Lets ItemContextMenuOpening handlers see and replace the item's context menu. The args
		/// carry the current menu, and their Handled value is copied back to the WPF event. A menu
		/// swapped in by a handler is stored on the item. A null item throws.
		/// </summary>
		internal void OnItemContextMenuOpening(PropertyGridDataAccessorItem item, System.Windows.Controls.ContextMenuEventArgs args)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			ContextMenuItemRoutedEventArgs contextMenuItemRoutedEventArgs = new ContextMenuItemRoutedEventArgs(item.ContextMenu, PropertyGrid.ItemContextMenuOpeningEvent, item);
			this.RaiseEvent(contextMenuItemRoutedEventArgs);
			args.Handled = contextMenuItemRoutedEventArgs.Handled;
			if (item.ContextMenu != contextMenuItemRoutedEventArgs.Item)
			{
				item.ContextMenu = contextMenuItemRoutedEventArgs.Item;
			}
		}

		/// <summary>
		/// Loaded can fire more than once; only the first time starts the pending initial build.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs args)
		{
			if (!this._isLoaded)
			{
				this._isLoaded = true;
				this.UpdateItemsSource();
			}
		}

		private static void OnMiscCategoryTitleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid._itemsSourceUpdateRequired = true;
			propertyGrid.UpdateItemsSource();
		}

		private static void OnPropertyChangedEvent(object sender, PropertyDataAccessorChangedRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnPropertyChanged(e);
		}

		private static void OnPropertyChangingEvent(object sender, PropertyDataAccessorChangingRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnPropertyChanging(e);
		}

		private static void OnPropertyChildAddedEvent(object sender, PropertyDataAccessorChildAddedRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnPropertyChildAdded(e);
		}

		private static void OnPropertyChildAddingEvent(object sender, PropertyDataAccessorChildAddingRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnPropertyChildAdding(e);
		}

		private static void OnPropertyChildRemovedEvent(object sender, PropertyDataAccessorChildRemovedRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnPropertyChildRemoved(e);
		}

		private static void OnPropertyChildRemovingEvent(object sender, PropertyDataAccessorChildRemovingRoutedEventArgs e)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			propertyGrid.OnPropertyChildRemoving(e);
		}

		/// <summary>
		/// Property editor changes also rebuild the source, so every row is recreated.
		/// </summary>
		private void OnPropertyEditorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			this._itemsSourceUpdateRequired = true;
			this.UpdateItemsSource();
		}

		private static void OnPropertyExpandabilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid._itemsSourceUpdateRequired = true;
				propertyGrid.UpdateItemsSource();
			}
		}

		/// <summary>
		/// Properties are part of the factory options, so edits to that collection rebuild the
		/// source.
		/// </summary>
		private void OnPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			this._itemsSourceUpdateRequired = true;
			this.UpdateItemsSource();
		}

		private static void OnRemovePropertyChildCommand(object sender, ExecutedRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.OnRemovePropertyChild(args);
			}
		}

		private static void OnResetPropertyValueCommand(object sender, ExecutedRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.OnResetPropertyValue(args);
			}
		}

		/// <summary>
		/// Keeps SelectedObjects in step. A non-null object becomes a one-element array; null
		/// clears SelectedObjects unless it is already null. The guard flag makes the resulting
		/// SelectedObjects callback skip its sync back to SelectedObject.
		/// </summary>
		private static void OnSelectedObjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			if (propertyGrid._updatingSelectedObjectsCollection)
			{
				return;
			}
			propertyGrid._updatingSelectedObjectsCollection = true;
			try
			{
				if (args.NewValue != null)
				{
					propertyGrid.SelectedObjects = new object[]
					{
						args.NewValue
					};
				}
				else if (propertyGrid.SelectedObjects != null)
				{
					propertyGrid.SelectedObjects = null;
				}
			}
			finally
			{
				propertyGrid._updatingSelectedObjectsCollection = false;
			}
		}

		private void OnSelectedObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			this._itemsSourceUpdateRequired = true;
			this.UpdateItemsSource();
		}

		/// <summary>
		/// Sets SelectedObject to the first element (null for null or empty input) and raises
		/// SelectedObjectsChanged, unless SelectedObject drove the change. In both cases it moves
		/// the CollectionChanged subscription to the new collection, so edits inside an observable
		/// selection also rebuild. It then requests a rebuild.
		/// </summary>
		private static void OnSelectedObjectsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = (PropertyGrid)sender;
			if (!propertyGrid._updatingSelectedObjectsCollection)
			{
				propertyGrid._updatingSelectedObjectsCollection = true;
				try
				{
					object selectedObject = null;
					IEnumerable enumerable = args.NewValue as IEnumerable;
					if (enumerable != null)
					{
						foreach (object obj in enumerable)
						{
							selectedObject = obj;
							break;
						}
					}
					propertyGrid.SelectedObject = selectedObject;
				}
				finally
				{
					propertyGrid._updatingSelectedObjectsCollection = false;
				}
				propertyGrid.OnSelectedObjectsChanged(args.OldValue as IEnumerable, args.NewValue as IEnumerable);
			}
			INotifyCollectionChanged notifyCollectionChanged = args.OldValue as INotifyCollectionChanged;
			if (notifyCollectionChanged != null)
			{
				notifyCollectionChanged.CollectionChanged -= propertyGrid.OnSelectedObjectsCollectionChanged;
			}
			notifyCollectionChanged = args.NewValue as INotifyCollectionChanged;
			if (notifyCollectionChanged != null)
			{
				notifyCollectionChanged.CollectionChanged += propertyGrid.OnSelectedObjectsCollectionChanged;
			}
			propertyGrid._itemsSourceUpdateRequired = true;
			propertyGrid.UpdateItemsSource();
		}

		/// <summary>
		/// Re-sorting goes through the SortDescriptions handler, which ignores its arguments, so
		/// null args are fine.
		/// </summary>
		private static void OnSortComparerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.OnSortDescriptionsCollectionChanged(sender, null);
			}
		}

		private void OnSortDescriptionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			this.UpdateSorting();
		}

		private static void OnToggleSummaryVisibilityCommand(object sender, ExecutedRoutedEventArgs args)
		{
			PropertyGrid propertyGrid = sender as PropertyGrid;
			if (propertyGrid != null)
			{
				propertyGrid.OnToggleSummaryVisibility(args);
			}
		}

		/// <summary>
		/// Queues a background-priority refresh of the existing view instead of a rebuild, so input
		/// and rendering run first. Requests are coalesced: three requests queue three dispatcher
		/// calls, the first resets the count and refreshes, and the other two find zero and return.
		/// A request made while the grid is not loaded, is suspended or has no view is dropped.
		/// </summary>
		private void QueueItemsSourceRefresh()
		{
			if (!this._isLoaded || this._viewRefreshSuppressionCount != 0 || this._itemsSourceCollectionView == null)
			{
				return;
			}
			this._pendingRefreshCount++;
			base.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(this.RefreshItemsSourceView), null);
		}

		/// <summary>
		/// Checks the conditions again, because the grid may have been suspended or its view
		/// replaced while the call waited. The count is reset before refreshing, so requests made
		/// during Refresh queue a new pass.
		/// </summary>
		private object RefreshItemsSourceView(object arg)
		{
			if (this._pendingRefreshCount != 0)
			{
				this._pendingRefreshCount = 0;
				if (this._isLoaded && this._viewRefreshSuppressionCount == 0 && this._itemsSourceCollectionView != null)
				{
					this._itemsSourceCollectionView.Refresh();
				}
			}
			return null;
		}

		/// <summary>
		/// A null source clears ItemsSource. Otherwise ItemsSource is bound through a Binding whose
		/// Source is the view, replacing any earlier value or binding.
		/// </summary>
		private void SetItemsSource(object itemsSource)
		{
			if (itemsSource == null)
			{
				base.ClearValue(ItemsControl.ItemsSourceProperty);
				return;
			}
			Binding binding = new Binding();
			binding.Source = itemsSource;
			base.SetBinding(ItemsControl.ItemsSourceProperty, binding);
		}

		/// <summary>
		/// Nesting counter capped at int.MaxValue - 1, so repeated calls cannot overflow.
		/// </summary>
		public void BeginUpdate()
		{
			this._viewRefreshSuppressionCount = Math.Min(2147483646, this._viewRefreshSuppressionCount + 1);
		}

		/// <summary>
		/// An unmatched call is ignored. Only the call that brings the depth to zero runs
		/// UpdateItemsSource: Begin, Begin, End leaves 1 and does nothing, and the next End reaches
		/// 0 and performs any rebuild marked dirty in between.
		/// </summary>
		public void EndUpdate()
		{
			if (this._viewRefreshSuppressionCount <= 0)
			{
				return;
			}
			this._viewRefreshSuppressionCount = Math.Max(0, this._viewRefreshSuppressionCount - 1);
			if (this._viewRefreshSuppressionCount != 0)
			{
				return;
			}
			this.UpdateItemsSource();
		}

		/// <summary>
		/// On a read-only grid the command is disabled and handled. If the parameter is not an
		/// IPropertyDataAccessor, the args are left untouched so other bindings may decide.
		/// Otherwise the accessor's CanAddChild gives the answer.
		/// </summary>
		protected virtual void CanExecuteAddPropertyChild(CanExecuteRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (this.IsReadOnly)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}
			IPropertyDataAccessor propertyDataAccessor = e.Parameter as IPropertyDataAccessor;
			if (propertyDataAccessor == null)
			{
				return;
			}
			e.Handled = true;
			e.CanExecute = propertyDataAccessor.CanAddChild;
		}

		/// <summary>
		/// Same pattern as CanExecuteAddPropertyChild, with the accessor's CanRemove giving the
		/// answer.
		/// </summary>
		protected virtual void CanExecuteRemovePropertyChild(CanExecuteRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (this.IsReadOnly)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}
			IPropertyDataAccessor propertyDataAccessor = e.Parameter as IPropertyDataAccessor;
			if (propertyDataAccessor == null)
			{
				return;
			}
			e.Handled = true;
			e.CanExecute = propertyDataAccessor.CanRemove;
		}

		/// <summary>
		/// Same pattern, but reset also needs an accessor that is writable and whose CanReset is
		/// true.
		/// </summary>
		protected virtual void CanExecuteResetPropertyValue(CanExecuteRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (this.IsReadOnly)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}
			IPropertyDataAccessor propertyDataAccessor = e.Parameter as IPropertyDataAccessor;
			if (propertyDataAccessor == null)
			{
				return;
			}
			e.Handled = true;
			e.CanExecute = !propertyDataAccessor.IsReadOnly && propertyDataAccessor.CanReset;
		}

		/// <summary>
		/// Lets every realized container clean up, then runs the item-source callback with null
		/// state. With no counter to compare, that callback always proceeds: it disposes the view
		/// and clears ItemsSource, through the dispatcher if called from another thread.
		/// </summary>
		public void Cleanup()
		{
			for (int i = 0; i < base.Items.Count; i++)
			{
				PropertyGridDataAccessorItem propertyGridDataAccessorItem = base.ItemContainerGenerator.ContainerFromIndex(i) as PropertyGridDataAccessorItem;
				if (propertyGridDataAccessorItem != null)
				{
					propertyGridDataAccessorItem.Cleanup();
				}
			}
			this.UpdateItemsSourceCallback(null);
		}

		/// <summary>
		/// An item that is its own container is skipped; only containers generated for other items
		/// are cleaned.
		/// </summary>
		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
		{
			PropertyGridDataAccessorItem propertyGridDataAccessorItem = element as PropertyGridDataAccessorItem;
			if (propertyGridDataAccessorItem != null && element != item)
			{
				propertyGridDataAccessorItem.Cleanup();
			}
			base.ClearContainerForItemOverride(element, item);
		}

		/// <summary>
		/// The attached-property accessors throw on a null element and otherwise read or write the
		/// value on that element. Inheriting properties also reach the element's descendants.
		/// </summary>
		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static PropertyGridCollectionDisplayMode GetCollectionDisplayMode(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (PropertyGridCollectionDisplayMode)obj.GetValue(PropertyGrid.CollectionDisplayModeProperty);
		}

		/// <summary>
		/// Every generated row is a PropertyGridDataAccessorItem, which
		/// PrepareContainerForItemOverride then configures.
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new PropertyGridDataAccessorItem();
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static IDataFactory GetDataFactory(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (IDataFactory)obj.GetValue(PropertyGrid.DataFactoryProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static IDataFilter GetDataFilter(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (IDataFilter)obj.GetValue(PropertyGrid.DataFilterProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetAreAttachedPropertiesBrowsable(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.AreAttachedPropertiesBrowsableProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetAreCategoriesAutoExpanded(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.AreCategoriesAutoExpandedProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetAreEmptyAccessorsFiltered(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.AreEmptyAccessorsFilteredProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetAreInheritedPropertiesBrowsable(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.AreInheritedPropertiesBrowsableProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static IEnumerable<Attribute> GetBrowsableAttributes(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (IEnumerable<Attribute>)obj.GetValue(PropertyGrid.BrowsableAttributesProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetIsAsynchronous(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.IsAsynchronousProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetIsItemDefaultContextMenuEnabled(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.IsItemDefaultContextMenuEnabledProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static bool GetIsReadOnly(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (bool)obj.GetValue(PropertyGrid.IsReadOnlyProperty);
		}

		[AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static PropertyGridPropertyExpandability GetPropertyExpandability(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			return (PropertyGridPropertyExpandability)obj.GetValue(PropertyGrid.PropertyExpandabilityProperty);
		}

		/// <summary>
		/// A PropertyGridDataAccessorItem placed directly in the items is used as its own
		/// container; anything else gets a new one.
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is PropertyGridDataAccessorItem;
		}

		/// <summary>
		/// Merges the base logical children with the Properties accessors, so accessors declared as
		/// XAML content belong to the grid's logical tree.
		/// </summary>
		protected override IEnumerator LogicalChildren
		{
			get
			{
				return LogicalTreeHelperExtended.Merge(new object[]
				{
					base.LogicalChildren,
					this.Properties
				});
			}
		}

		public static void SetCollectionDisplayMode(DependencyObject obj, PropertyGridCollectionDisplayMode value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.CollectionDisplayModeProperty, value);
		}

		public static void SetDataFactory(DependencyObject obj, IDataFactory value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.DataFactoryProperty, value);
		}

		public static void SetDataFilter(DependencyObject obj, IDataFilter value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.DataFilterProperty, value);
		}

		public static void SetAreAttachedPropertiesBrowsable(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.AreAttachedPropertiesBrowsableProperty, value);
		}

		public static void SetAreCategoriesAutoExpanded(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.AreCategoriesAutoExpandedProperty, value);
		}

		public static void SetAreEmptyAccessorsFiltered(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.AreEmptyAccessorsFilteredProperty, value);
		}

		public static void SetAreInheritedPropertiesBrowsable(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.AreInheritedPropertiesBrowsableProperty, value);
		}

		public static void SetBrowsableAttributes(DependencyObject obj, IEnumerable<Attribute> value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.BrowsableAttributesProperty, value);
		}

		public static void SetIsAsynchronous(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.IsAsynchronousProperty, value);
		}

		public static void SetIsItemDefaultContextMenuEnabled(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.IsItemDefaultContextMenuEnabledProperty, value);
		}

		public static void SetIsReadOnly(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.IsReadOnlyProperty, value);
		}

		public static void SetPropertyExpandability(DependencyObject obj, PropertyGridPropertyExpandability value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			obj.SetValue(PropertyGrid.PropertyExpandabilityProperty, value);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			base.TryFindResource(BuiltinEditors.PropertyEditorsModifierKey);
		}

		/// <summary>
		/// The Execute handlers check IsReadOnly and the accessor's capability again. When they
		/// refuse, they leave the event unhandled so the command keeps routing.
		/// </summary>
		protected virtual void OnAddPropertyChild(ExecutedRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (this.IsReadOnly)
			{
				return;
			}
			IPropertyDataAccessor propertyDataAccessor = e.Parameter as IPropertyDataAccessor;
			if (propertyDataAccessor != null && propertyDataAccessor.CanAddChild)
			{
				e.Handled = true;
				propertyDataAccessor.AddChild();
			}
		}

		/// <summary>
		/// These empty hooks are called by the class handlers before any instance handler; override
		/// them to react to context menus or accessor changes.
		/// </summary>
		protected virtual void OnItemContextMenuOpening(ContextMenuItemRoutedEventArgs e)
		{
		}

		/// <summary>
		/// Tab skips the base key handling and stays unhandled, so WPF keyboard focus navigation
		/// receives it.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.Key == Key.Tab)
			{
				return;
			}
			base.OnKeyDown(e);
		}

		protected virtual void OnPropertyChanging(PropertyDataAccessorChangingRoutedEventArgs e)
		{
		}

		protected virtual void OnPropertyChanged(PropertyDataAccessorChangedRoutedEventArgs e)
		{
		}

		protected virtual void OnPropertyChildAdding(PropertyDataAccessorChildAddingRoutedEventArgs e)
		{
		}

		protected virtual void OnPropertyChildAdded(PropertyDataAccessorChildAddedRoutedEventArgs e)
		{
		}

		protected virtual void OnPropertyChildRemoving(PropertyDataAccessorChildRemovingRoutedEventArgs e)
		{
		}

		protected virtual void OnPropertyChildRemoved(PropertyDataAccessorChildRemovedRoutedEventArgs e)
		{
		}

		protected virtual void OnRemovePropertyChild(ExecutedRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (this.IsReadOnly)
			{
				return;
			}
			// Same checks as OnAddPropertyChild, using CanRemove.
			IPropertyDataAccessor propertyDataAccessor = e.Parameter as IPropertyDataAccessor;
			if (propertyDataAccessor != null && propertyDataAccessor.CanRemove)
			{
				e.Handled = true;
				propertyDataAccessor.Remove();
			}
		}

		/// <summary>
		/// Unlike CanExecuteResetPropertyValue, this checks only the accessor's IsReadOnly, not
		/// CanReset.
		/// </summary>
		protected virtual void OnResetPropertyValue(ExecutedRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (this.IsReadOnly)
			{
				return;
			}
			IPropertyDataAccessor propertyDataAccessor = e.Parameter as IPropertyDataAccessor;
			if (propertyDataAccessor != null && !propertyDataAccessor.IsReadOnly)
			{
				e.Handled = true;
				propertyDataAccessor.Reset();
			}
		}

		/// <summary>
		/// Raises the bubbling SelectedObjectsChanged event with the old and new sequences. The
		/// SelectedObjects callback calls it except when SelectedObject drove the change.
		/// </summary>
		protected virtual void OnSelectedObjectsChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			IEnumerablePropertyChangedRoutedEventArgs iEnumerablePropertyChangedRoutedEventArgs = new IEnumerablePropertyChangedRoutedEventArgs(PropertyGrid.SelectedObjectsChangedEvent, oldValue, newValue);
			iEnumerablePropertyChangedRoutedEventArgs.Source = this;
			this.RaiseEvent(iEnumerablePropertyChangedRoutedEventArgs);
		}

		/// <summary>
		/// Always handled and not blocked by IsReadOnly; it just flips IsSummaryVisible.
		/// </summary>
		protected virtual void OnToggleSummaryVisibility(ExecutedRoutedEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			e.Handled = true;
			this.IsSummaryVisible = !this.IsSummaryVisible;
		}

		/// <summary>
		/// Gives each container a snapshot of the grid's generation settings as they are when it is
		/// prepared, and marks it as bound. This happens before the base preparation.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			PropertyGridDataAccessorItem propertyGridDataAccessorItem = element as PropertyGridDataAccessorItem;
			if (propertyGridDataAccessorItem != null)
			{
				propertyGridDataAccessorItem.PropertyGeneratorMetadata = new PropertyGeneratorMetadata
				{
					AreAttachedPropertiesBrowsable = this.AreAttachedPropertiesBrowsable,
					AreInheritedPropertiesBrowsable = new bool?(this.AreInheritedPropertiesBrowsable),
					BrowsableAttributes = this.BrowsableAttributes,
					CollectionDisplayMode = this.CollectionDisplayMode,
					DataFactory = this.DataFactory,
					PropertyExpandability = this.PropertyExpandability
				};
				propertyGridDataAccessorItem.IsPropertyGeneratorMetadataBound = true;
			}
			base.PrepareContainerForItemOverride(element, item);
		}

		/// <summary>
		/// Forces a rebuild even when IsItemsSourceAutoUpdated is off. Loading and BeginUpdate
		/// still defer it through the dirty flag.
		/// </summary>
		public void Refresh()
		{
			this._itemsSourceUpdateRequired = true;
			this.UpdateItemsSourceCore();
		}

		/// <summary>
		/// Clears the dirty flag first, so a setting changed while the factory runs starts another
		/// rebuild with a newer counter.
		/// </summary>
		private void UpdateItemsSourceCore()
		{
			if (!this._isLoaded || !this._itemsSourceUpdateRequired || this._viewRefreshSuppressionCount != 0)
			{
				return;
			}
			this._itemsSourceUpdateRequired = false;
			// Factory, options and selection are captured here on the UI thread; the worker only
			// sees this snapshot.
			PropertyGrid.UpdateItemsSourceData state = new PropertyGrid.UpdateItemsSourceData
			{
				DataFactory = this.DataFactory,
				Options = this.CreateDataFactoryOptions(),
				SelectedObjects = PropertyGrid.ConvertEnumerableToObjectArray(this.SelectedObjects)
			};
			// Wraps from long.MaxValue to 1 instead of overflowing, so a stamp is never 0 or the
			// -1 that marks a state-less call. For example, 41 becomes 42 and long.MaxValue
			// becomes 1.
			this._updateItemsSourceCounter = (this._updateItemsSourceCounter == long.MaxValue ? 0L : this._updateItemsSourceCounter) + 1L;
			state.Counter = this._updateItemsSourceCounter;
			// With IsAsynchronous the factory runs on the thread pool; otherwise it runs inline on
			// this thread.
			if (this.IsAsynchronous)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.UpdateItemsSourceCallback), state);
				return;
			}
			this.UpdateItemsSourceCallback(state);
		}

		/// <summary>
		/// Runs on the thread pool or inline. A superseded request is dropped before the factory is
		/// called, and checked again in the UI-thread callback, because a newer rebuild can start
		/// while GetDataAccessors runs. A null factory yields a null list, which empties the grid.
		/// </summary>
		private void UpdateItemsSourceCallback(object state)
		{
			long counter = -1L;
			IList<IDataAccessor> dataAccessors = null;
			if (state is PropertyGrid.UpdateItemsSourceData)
			{
				PropertyGrid.UpdateItemsSourceData updateItemsSourceData = (PropertyGrid.UpdateItemsSourceData)state;
				counter = updateItemsSourceData.Counter;
				if (this._updateItemsSourceCounter != counter)
				{
					return;
				}
				if (updateItemsSourceData.DataFactory != null)
				{
					dataAccessors = updateItemsSourceData.DataFactory.GetDataAccessors(updateItemsSourceData.SelectedObjects, updateItemsSourceData.Options);
				}
			}
			Action<IList<IDataAccessor>> callback = delegate(IList<IDataAccessor> itemsSource)
			{
				// A counter of -1 (the state-less call from Cleanup) always applies; any other
				// stamp must still be the latest.
				if (counter != -1L && this._updateItemsSourceCounter != counter)
				{
					return;
				}
				// The old view is disposed before a new one is made, whether or not a new list
				// arrived.
				if (this._itemsSourceCollectionView != null)
				{
					this._itemsSourceCollectionView.Dispose();
					this._itemsSourceCollectionView = null;
				}
				if (itemsSource != null)
				{
					// The accessor list must also implement the non-generic IList, or this cast
					// throws. DeferRefresh makes the filter and the sort apply in a single refresh
					// when the block ends.
					this._itemsSourceCollectionView = new DisposableListCollectionView((IList)itemsSource);
					using (this._itemsSourceCollectionView.DeferRefresh())
					{
						this._itemsSourceCollectionView.Filter = new Predicate<object>(this.FilterItemsSource);
						this.UpdateSorting();
					}
				}
				// Called even when the list is null, so ItemsSource is cleared and the disposed
				// view never stays bound.
				this.SetItemsSource(this._itemsSourceCollectionView);
			};
			// Results computed off the UI thread are posted at DataBind priority, because the view
			// and ItemsSource may only be touched on the dispatcher thread.
			if (!base.Dispatcher.CheckAccess())
			{
				base.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, callback, dataAccessors);
				return;
			}
			callback(dataAccessors);
		}

		/// <summary>
		/// A SortComparer, when set, becomes the view's CustomSort. Otherwise the view's sort
		/// descriptions are cleared and refilled from SortDescriptions in order. Both happen inside
		/// DeferRefresh, so the view re-sorts once.
		/// </summary>
		private void UpdateSorting()
		{
			if (this._itemsSourceCollectionView != null)
			{
				using (this._itemsSourceCollectionView.DeferRefresh())
				{
					if (this.SortComparer != null)
					{
						this._itemsSourceCollectionView.CustomSort = this.SortComparer;
					}
					else
					{
						this._itemsSourceCollectionView.SortDescriptions.Clear();
						foreach (SortDescription sortDescription in this.SortDescriptions)
						{
							this._itemsSourceCollectionView.SortDescriptions.Add(sortDescription);
						}
					}
				}
			}
		}

		/// <summary>
		/// Focuses a text box only when it is enabled and editable, and selects all its text.
		/// </summary>
		private static void FocusTextBox(UIElement element, TextCompositionEventArgs args)
		{
			System.Windows.Controls.TextBox textBox = element as System.Windows.Controls.TextBox;
			if (textBox != null && textBox.IsEnabled && !textBox.IsReadOnly)
			{
				textBox.Focus();
				textBox.SelectAll();
			}
		}

		/// <summary>
		/// Focuses an enabled toggle button. When the composed text is "Space", it handles the
		/// input and advances the state: true becomes false (or null when three-state), false
		/// becomes true, and null becomes false.
		/// </summary>
		private static void FocusToggleButton(UIElement element, TextCompositionEventArgs args)
		{
			System.Windows.Controls.Primitives.ToggleButton toggleButton = element as System.Windows.Controls.Primitives.ToggleButton;
			if (toggleButton == null || !toggleButton.IsEnabled)
			{
				return;
			}
			toggleButton.Focus();
			if (args != null && "Space" == args.Text)
			{
				args.Handled = true;
				bool? isChecked = toggleButton.IsChecked;
				if (isChecked.GetValueOrDefault() && isChecked.HasValue)
				{
					toggleButton.IsChecked = toggleButton.IsThreeState ? null : new bool?(false);
				}
				else
				{
					toggleButton.IsChecked = new bool?(toggleButton.IsChecked.HasValue);
				}
			}
		}

		/// <summary>
		/// Fallback for any other element: focus it when it is enabled.
		/// </summary>
		private static void FocusUIElement(UIElement element, TextCompositionEventArgs args)
		{
			if (element != null && element.IsEnabled)
			{
				element.Focus();
			}
		}

		public static TypeConverter CollectionConverter
		{
			get
			{
				return PropertyGrid._typeConverter;
			}
			set
			{
				PropertyGrid._typeConverter = value;
			}
		}

		/// <summary>
		/// These CLR wrappers only read and write the dependency properties. The change and coerce
		/// callbacks registered in the static constructor run on set, not in the wrappers.
		/// </summary>
		public bool AreCategoriesAutoExpanded
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreCategoriesAutoExpandedProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreCategoriesAutoExpandedProperty, value);
			}
		}

		public bool AreDefaultColumnsResizable
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreDefaultColumnsResizableProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreDefaultColumnsResizableProperty, value);
			}
		}

		public bool AreDefaultSortDescriptionsEnabled
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreDefaultSortDescriptionsEnabledProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreDefaultSortDescriptionsEnabledProperty, value);
			}
		}

		public bool AreAttachedPropertiesBrowsable
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreAttachedPropertiesBrowsableProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreAttachedPropertiesBrowsableProperty, value);
			}
		}

		public bool AreEmptyAccessorsFiltered
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreEmptyAccessorsFilteredProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreEmptyAccessorsFilteredProperty, value);
			}
		}

		public bool AreInheritedPropertiesBrowsable
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreInheritedPropertiesBrowsableProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreInheritedPropertiesBrowsableProperty, value);
			}
		}

		public bool AreNestedCategoriesSupported
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.AreNestedCategoriesSupportedProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.AreNestedCategoriesSupportedProperty, value);
			}
		}

		public IEnumerable<Attribute> BrowsableAttributes
		{
			get
			{
				return (IEnumerable<Attribute>)base.GetValue(PropertyGrid.BrowsableAttributesProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.BrowsableAttributesProperty, value);
			}
		}

		public PropertyGridCollectionDisplayMode CollectionDisplayMode
		{
			get
			{
				return (PropertyGridCollectionDisplayMode)base.GetValue(PropertyGrid.CollectionDisplayModeProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.CollectionDisplayModeProperty, value);
			}
		}

		/// <summary>
		/// Fixed for the grid's lifetime; editing the collection rebuilds the items source.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CategoryEditorCollection CategoryEditors
		{
			get
			{
				return this._categoryEditors;
			}
		}

		/// <summary>
		/// Never null on a PropertyGrid, because the coerce callback substitutes a
		/// TypeDescriptorFactory.
		/// </summary>
		public IDataFactory DataFactory
		{
			get
			{
				return (IDataFactory)base.GetValue(PropertyGrid.DataFactoryProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.DataFactoryProperty, value);
			}
		}

		public IDataFilter DataFilter
		{
			get
			{
				return (IDataFilter)base.GetValue(PropertyGrid.DataFilterProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.DataFilterProperty, value);
			}
		}

		public DataTemplate EmptyTemplate
		{
			get
			{
				return (DataTemplate)base.GetValue(PropertyGrid.EmptyTemplateProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.EmptyTemplateProperty, value);
			}
		}

		public DataTemplateSelector EmptyTemplateSelector
		{
			get
			{
				return (DataTemplateSelector)base.GetValue(PropertyGrid.EmptyTemplateSelectorProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.EmptyTemplateSelectorProperty, value);
			}
		}

		/// <summary>
		/// Inherited from ancestors and true by default, so the factory normally runs on the thread
		/// pool and the accessor list reaches the grid a little later.
		/// </summary>
		public bool IsAsynchronous
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsAsynchronousProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsAsynchronousProperty, value);
			}
		}

		public bool IsCategorized
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsCategorizedProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsCategorizedProperty, value);
			}
		}

		public bool IsItemDefaultContextMenuEnabled
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsItemDefaultContextMenuEnabledProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsItemDefaultContextMenuEnabledProperty, value);
			}
		}

		/// <summary>
		/// When false, changes only mark the items source dirty; call Refresh to rebuild.
		/// </summary>
		public bool IsItemsSourceAutoUpdated
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsItemsSourceAutoUpdatedProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsItemsSourceAutoUpdatedProperty, value);
			}
		}

		/// <summary>
		/// Inherited down the element tree. When true, the add, remove and reset command handlers
		/// refuse to act.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsReadOnlyProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsReadOnlyProperty, value);
			}
		}

		public bool IsSummaryResizable
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsSummaryResizableProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsSummaryResizableProperty, value);
			}
		}

		public bool IsSummaryVisible
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.IsSummaryVisibleProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.IsSummaryVisibleProperty, value);
			}
		}

		/// <summary>
		/// Passed to the factory in the options; changing it rebuilds the source.
		/// </summary>
		[Localizability(LocalizationCategory.Title)]
		public string MiscCategoryTitle
		{
			get
			{
				return (string)base.GetValue(PropertyGrid.MiscCategoryTitleProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.MiscCategoryTitleProperty, value);
			}
		}

		public ModifiedPropertyDisplayMode ModifiedPropertyDisplayMode
		{
			get
			{
				return (ModifiedPropertyDisplayMode)base.GetValue(PropertyGrid.ModifiedPropertyDisplayModeProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.ModifiedPropertyDisplayModeProperty, value);
			}
		}

		public Style NameCellContainerStyle
		{
			get
			{
				return (Style)base.GetValue(PropertyGrid.NameCellContainerStyleProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.NameCellContainerStyleProperty, value);
			}
		}

		/// <summary>
		/// Never null, because a null assignment is coerced to a NameTemplateSelector for this
		/// grid. The name column's template selector is bound to this property.
		/// </summary>
		public DataTemplateSelector NameTemplateSelector
		{
			get
			{
				return (DataTemplateSelector)base.GetValue(PropertyGrid.NameTemplateSelectorProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.NameTemplateSelectorProperty, value);
			}
		}

		public PropertyGridPropertyExpandability PropertyExpandability
		{
			get
			{
				return (PropertyGridPropertyExpandability)base.GetValue(PropertyGrid.PropertyExpandabilityProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.PropertyExpandabilityProperty, value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PropertyDataAccessorCollection Properties
		{
			get
			{
				return this._properties;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PropertyEditorCollection PropertyEditors
		{
			get
			{
				return this._propertyEditors;
			}
		}

		/// <summary>
		/// Mirrors the first element of SelectedObjects; setting it replaces SelectedObjects with a
		/// one-element array.
		/// </summary>
		public object SelectedObject
		{
			get
			{
				return base.GetValue(PropertyGrid.SelectedObjectProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SelectedObjectProperty, value);
			}
		}

		/// <summary>
		/// Any sequence is accepted. It is copied at each rebuild, and INotifyCollectionChanged
		/// sources are watched so their edits rebuild too.
		/// </summary>
		public IEnumerable SelectedObjects
		{
			get
			{
				return (IEnumerable)base.GetValue(PropertyGrid.SelectedObjectsProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SelectedObjectsProperty, value);
			}
		}

		/// <summary>
		/// When non-null, it replaces SortDescriptions as the view's ordering.
		/// </summary>
		public IComparer SortComparer
		{
			get
			{
				return (IComparer)base.GetValue(PropertyGrid.SortComparerProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SortComparerProperty, value);
			}
		}

		/// <summary>
		/// The same instance for the grid's lifetime; its edits re-sort the view at once.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SortDescriptionCollection SortDescriptions
		{
			get
			{
				return this._sortDescriptions;
			}
		}

		public bool SummaryCanAutoSize
		{
			get
			{
				return (bool)base.GetValue(PropertyGrid.SummaryCanAutoSizeProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SummaryCanAutoSizeProperty, value);
			}
		}

		/// <summary>
		/// Defaults to 75. The LengthConverter lets XAML give the height with units.
		/// </summary>
		[TypeConverter(typeof(LengthConverter))]
		public double SummaryHeight
		{
			get
			{
				return (double)base.GetValue(PropertyGrid.SummaryHeightProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SummaryHeightProperty, value);
			}
		}

		public DataTemplate SummaryTemplate
		{
			get
			{
				return (DataTemplate)base.GetValue(PropertyGrid.SummaryTemplateProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SummaryTemplateProperty, value);
			}
		}

		public DataTemplateSelector SummaryTemplateSelector
		{
			get
			{
				return (DataTemplateSelector)base.GetValue(PropertyGrid.SummaryTemplateSelectorProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SummaryTemplateSelectorProperty, value);
			}
		}

		public Duration SummaryTransitionDuration
		{
			get
			{
				return (Duration)base.GetValue(PropertyGrid.SummaryTransitionDurationProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SummaryTransitionDurationProperty, value);
			}
		}

		public TransitionSelector SummaryTransitionSelector
		{
			get
			{
				return (TransitionSelector)base.GetValue(PropertyGrid.SummaryTransitionSelectorProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.SummaryTransitionSelectorProperty, value);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public static Dictionary<Type, Action<UIElement, TextCompositionEventArgs>> TextInputFocusDelegates { get; private set; }

		public Style ValueCellContainerStyle
		{
			get
			{
				return (Style)base.GetValue(PropertyGrid.ValueCellContainerStyleProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.ValueCellContainerStyleProperty, value);
			}
		}

		/// <summary>
		/// Never null, because a null assignment is coerced to a ValueTemplateSelector for this
		/// grid. The value column's template selector is bound to this property.
		/// </summary>
		public DataTemplateSelector ValueTemplateSelector
		{
			get
			{
				return (DataTemplateSelector)base.GetValue(PropertyGrid.ValueTemplateSelectorProperty);
			}
			set
			{
				base.SetValue(PropertyGrid.ValueTemplateSelectorProperty, value);
			}
		}

		/// <summary>
		/// Snapshot handed to the worker as the state object. The struct is boxed on the way, and
		/// Counter is compared with the grid's current generation to drop stale work.
		/// </summary>
		private struct UpdateItemsSourceData
		{
			public long Counter;

			public IDataFactory DataFactory;

			public DataFactoryOptions Options;

			public object[] SelectedObjects;
		}
	}
}
