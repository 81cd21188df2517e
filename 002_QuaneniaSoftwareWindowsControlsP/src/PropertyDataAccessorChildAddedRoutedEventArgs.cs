using System.Windows;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents data regarding addition of a child <see cref="IPropertyDataAccessor"/> to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.
	/// </summary>
	public class PropertyDataAccessorChildAddedRoutedEventArgs : PropertyDataAccessorRoutedEventArgs {

		private object item;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildAddedRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="item">The child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		public PropertyDataAccessorChildAddedRoutedEventArgs(IPropertyDataAccessor propertyDataAccessor, object item) : this(null, propertyDataAccessor, item) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildAddedRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="item">The child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		public PropertyDataAccessorChildAddedRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object item) : this(routedEvent, propertyDataAccessor, item, null) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildAddedRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="item">The child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		/// <param name="source">An object equivalent to <see cref="P:System.Windows.RoutedEventArgs.Source"/>.</param>
		public PropertyDataAccessorChildAddedRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object item, object source) : base(routedEvent, propertyDataAccessor, source) {
			this.Item = item;
		}

		/// <summary>
		/// Gets the child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.
		/// </summary>
		/// <value>An <c>object</c>.</value>
		public object Item { get => item; private set => item = value; }

	}
}
