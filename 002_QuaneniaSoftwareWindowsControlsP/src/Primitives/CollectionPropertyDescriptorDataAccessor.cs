using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Provides a data accessor that works with a <see cref="PropertyDescriptor"/> on a collection.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
	public class CollectionPropertyDescriptorDataAccessor : PropertyDescriptorDataAccessor {

		// Private members
		private CollectionChangeNotifier collectionChangeNotifier;

		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionPropertyDescriptorDataAccessor"/> class.
		/// </summary>
		public CollectionPropertyDescriptorDataAccessor(object target, PropertyDescriptor propertyDescriptor) : this(null, target, propertyDescriptor) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionPropertyDescriptorDataAccessor"/> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollectionPropertyDescriptorDataAccessor(IPropertyDataAccessor parent, object target, PropertyDescriptor propertyDescriptor) : base(parent, target, propertyDescriptor) {
			object value = null; // Assigned on UI thread
			DispatcherObject dispatcherObject = target as DispatcherObject;
			if ((dispatcherObject != null) && (!dispatcherObject.Dispatcher.CheckAccess()))
				value = dispatcherObject.Dispatcher.Invoke(DispatcherPriority.Normal, new Converter<object, object>(delegate(object arg) { return this.Value; }), null);
			else
				value = this.Value;
			collectionChangeNotifier = CollectionChangeNotifier.Create(this, value);
		}

		/// <summary>
		/// Adds a child data accessor.
		/// </summary>
		public override void AddChild() {
			ICollectionTypeConverter collectionTypeConverter = this.Converter as ICollectionTypeConverter;
			if (collectionTypeConverter == null) 
				collectionTypeConverter = CollectionHelperProxy.Instance;

			PropertyDataAccessorChildAddingRoutedEventArgs args = new PropertyDataAccessorChildAddingRoutedEventArgs(PropertyGrid.PropertyChildAddingEvent, this, collectionTypeConverter.CreateItem(this));
			this.OnNotify(args);
			if (args.Cancel)
				return;

			//Actually add the item
			collectionTypeConverter.AddItem(this, args.Item);

			//Without change notifications, refresh so the accessor contains the new item
			if (collectionChangeNotifier == null)
				this.Refresh();

			this.OnNotify(new PropertyDataAccessorChildAddedRoutedEventArgs(PropertyGrid.PropertyChildAddedEvent, this, args.Item));
		}

		/// <summary>
		/// Gets whether this data accessor can currently add a child data accessor.
		/// </summary>
		public override bool CanAddChild {
			get {
				ICollectionTypeConverter collectionTypeConverter = this.Converter as ICollectionTypeConverter;
				if (collectionTypeConverter == null)
					collectionTypeConverter = CollectionHelperProxy.Instance;

				return collectionTypeConverter.CanAddItem(this);
			}
		}

		/// <summary>
		/// Returns the internal type converter.
		/// </summary>
		protected override TypeConverter ConverterInternal {
			get {
				TypeConverter result = base.ConverterInternal;
				if ((result == null) ||
					(result.GetType() == typeof(TypeConverter)) ||
					(result.GetType() == typeof(ArrayConverter)) ||
					(result.GetType() == typeof(CollectionConverter)) ||
					(result.GetType() == typeof(ReferenceConverter)))
					result = PropertyGrid.CollectionConverter;
				return result;
			}
		}

		/// <summary>
		/// Releases resources held by this object.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (collectionChangeNotifier != null) {
				collectionChangeNotifier.Release();
				collectionChangeNotifier = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Called when the value of the data accessor has changed.
		/// </summary>
		public override void OnValueChanged() {
			if (collectionChangeNotifier != null) {
				collectionChangeNotifier.Release();
				collectionChangeNotifier = null;
			}
			this.collectionChangeNotifier = CollectionChangeNotifier.Create(this, this.Value);
			base.OnValueChanged();
		}

		/// <summary>
		/// Called after the data accessor has been removed from a parent data accessor.
		/// </summary>
		public override void OnRemoved(IPropertyDataAccessor propertyDataAccessor) {
			if (collectionChangeNotifier == null) {
				//Refresh required to update all childrens' indecies if this item is removed from the collection
				Refresh();
			}
		}

		// Inner class for handling collection change notifications, providing a method for controllable weak references
		private class CollectionChangeNotifier {

			// Private members
			WeakReference dataAccessorReference;
			private INotifyCollectionChanged collectionChangedSource; //We can only cast to these until we make a more detailed check, best to just cast to one interface
			private INotifyPropertyChanged propertyChangedSource;

			private CollectionChangeNotifier(CollectionPropertyDescriptorDataAccessor dataAccessor, INotifyPropertyChanged propertyChangedSource, INotifyCollectionChanged collectionChangedSource) {
				this.dataAccessorReference = new WeakReference(dataAccessor);

				//Property change notifications are used when available
				this.propertyChangedSource = propertyChangedSource;
				if (this.propertyChangedSource != null) {
					this.propertyChangedSource.PropertyChanged += new PropertyChangedEventHandler(this.OnNotifyPropertyChanged);
				} else {
					this.collectionChangedSource = collectionChangedSource;
					if (collectionChangedSource != null)
						collectionChangedSource.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnNotifyCollectionChanged);
				}
			}

			public void Release() {
				if (this.propertyChangedSource != null) {
					this.propertyChangedSource.PropertyChanged -= new PropertyChangedEventHandler(this.OnNotifyPropertyChanged);
					this.propertyChangedSource = null;
				}
				if (this.collectionChangedSource != null) {
					this.collectionChangedSource.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnNotifyCollectionChanged);
					this.collectionChangedSource = null;
				}
			}

			public static CollectionChangeNotifier Create(CollectionPropertyDescriptorDataAccessor dataAccessor, object collection) {
				INotifyPropertyChanged propertyChangedSource = collection as INotifyPropertyChanged;
				INotifyCollectionChanged collectionChangedSource = collection as INotifyCollectionChanged;
				if ((dataAccessor != null) && ((propertyChangedSource != null) || (collectionChangedSource != null))) {
					return new CollectionChangeNotifier(dataAccessor, propertyChangedSource, collectionChangedSource);
				}
				return null;
			}

			// Event Handling

			private void OnNotifyCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
				CollectionPropertyDescriptorDataAccessor dataAccessor = dataAccessorReference.Target as CollectionPropertyDescriptorDataAccessor;
				if (dataAccessor == null) {
					// If the accessor disappeared, release ourselves
					Release();
				} else {
					// Update the collection of children
					dataAccessor.Refresh();
				}
			}

			private void OnNotifyPropertyChanged(object sender, PropertyChangedEventArgs args) {
				if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName.Equals("Count", StringComparison.OrdinalIgnoreCase)) {
					//Update the live collection, only when the collection has had a new item added or removed (or will soon), or all its properties changed
					CollectionPropertyDescriptorDataAccessor dataAccessor = dataAccessorReference.Target as CollectionPropertyDescriptorDataAccessor;
					if (dataAccessor != null) {
						dataAccessor.Refresh();
					} else {
						Release();
					}
				}
			}
		}

		// Inner class providing default collection handling when the type converter is not an ICollectionTypeConverter
		private class CollectionHelperProxy : ICollectionTypeConverter {

			// Private members
			private static CollectionHelperProxy instance;

			// Properties

			public static CollectionHelperProxy Instance {
				get {
					if (instance == null)
						instance = new CollectionHelperProxy();
					return instance;
				}
			}

			// Interface
			public bool AddItem(IPropertyDataAccessor propertyDataAccessor, object item) {
				if (propertyDataAccessor == null) throw new ArgumentNullException("propertyDataAccessor");
				return CollectionHelper.AddItem(propertyDataAccessor.Value, item);
			}

			public bool CanAddItem(IPropertyDataAccessor propertyDataAccessor) {
				if (propertyDataAccessor == null) throw new ArgumentNullException("propertyDataAccessor");
				return CollectionHelper.CanAddItem(propertyDataAccessor.Value);
			}

			public object CreateItem(IPropertyDataAccessor propertyDataAccessor) {
				if (propertyDataAccessor == null) throw new ArgumentNullException("propertyDataAccessor");
				return CollectionHelper.CreateItem(propertyDataAccessor.Value);
			}
		}
	}
}
