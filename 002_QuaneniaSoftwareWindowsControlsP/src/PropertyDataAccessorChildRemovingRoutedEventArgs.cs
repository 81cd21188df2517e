using System.Windows;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents data regarding the removal of a child <see cref="IPropertyDataAccessor"/> in the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.
	/// </summary>
	public class PropertyDataAccessorChildRemovingRoutedEventArgs : CancelPropertyDataAccessorRoutedEventArgs {

		private IPropertyDataAccessor childPropertyDataAccessor;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildRemovingRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="childPropertyDataAccessor">The child <see cref="IPropertyDataAccessor"/> that is being removed from the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		public PropertyDataAccessorChildRemovingRoutedEventArgs(IPropertyDataAccessor propertyDataAccessor, IPropertyDataAccessor childPropertyDataAccessor) : this(null, propertyDataAccessor, childPropertyDataAccessor) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildRemovingRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="childPropertyDataAccessor">The child <see cref="IPropertyDataAccessor"/> that is being removed from the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		public PropertyDataAccessorChildRemovingRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, IPropertyDataAccessor childPropertyDataAccessor) : this(routedEvent, propertyDataAccessor, childPropertyDataAccessor, null) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChildRemovingRoutedEventArgs" /> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="childPropertyDataAccessor">The child <see cref="IPropertyDataAccessor"/> that is being removed from the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.</param>
		/// <param name="source">An object equivalent to <see cref="P:System.Windows.RoutedEventArgs.Source"/>.</param>
		public PropertyDataAccessorChildRemovingRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, IPropertyDataAccessor childPropertyDataAccessor, object source) : base(routedEvent, propertyDataAccessor, source) {
			this.ChildPropertyDataAccessor = childPropertyDataAccessor;
		}

		/// <summary>
		/// Gets the child <see cref="IPropertyDataAccessor"/> that is being removed from the <see cref="IPropertyDataAccessor.ChildAccessors"/> collection.
		/// </summary>
		/// <value>An <see cref="IPropertyDataAccessor"/>.</value>
		public IPropertyDataAccessor ChildPropertyDataAccessor { get => childPropertyDataAccessor; private set => childPropertyDataAccessor = value; }

	}
}
