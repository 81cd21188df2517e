using System.Windows;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents data regarding the addition of a child <see cref="IPropertyDataAccessor"/> to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.
	/// </summary>
	public class PropertyDataAccessorChildAddingRoutedEventArgs : CancelPropertyDataAccessorRoutedEventArgs {

		private object item;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildAddingRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="item">The child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		public PropertyDataAccessorChildAddingRoutedEventArgs(IPropertyDataAccessor propertyDataAccessor, object item) : this(null, propertyDataAccessor, item) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildAddingRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="item">The child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		public PropertyDataAccessorChildAddingRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object item) : this(routedEvent, propertyDataAccessor, item, null) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildAddingRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="item">The child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		/// <param name="source">An object equivalent to <see cref="P:System.Windows.RoutedEventArgs.Source"/>.</param>
		public PropertyDataAccessorChildAddingRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object item, object source) : base(routedEvent, propertyDataAccessor, source) {
			this.Item = item;
		}

		/// <summary>
		/// Gets or sets the child <c>object</c> that is being added to the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.
		/// </summary>
		/// <value>An <c>object</c>.</value>
		public object Item { get => item; set => item = value; }

	}
}
