using System.Windows;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents data regarding a change to an <see cref="IPropertyDataAccessor"/>'s <see cref="IPropertyDataAccessor.RawValue"/>.
	/// </summary>
	public class PropertyDataAccessorChangedRoutedEventArgs : PropertyDataAccessorRoutedEventArgs {

		private bool isRawValueString;
		private object rawValue;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChangedRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="rawValue">The new raw value that is being assigned to <see cref="IPropertyDataAccessor.RawValue"/>.</param>
		/// <param name="isRawValueString">A value indicating whether the raw value is a <see langword="string"/> value.</param>
		public PropertyDataAccessorChangedRoutedEventArgs(IPropertyDataAccessor propertyDataAccessor, object rawValue, bool isRawValueString) : this(null, propertyDataAccessor, rawValue, isRawValueString) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChangedRoutedEventArgs"/> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="rawValue">The new raw value that is being assigned to <see cref="IPropertyDataAccessor.RawValue"/>.</param>
		/// <param name="isRawValueString">A value indicating whether the raw value is a <see langword="string"/> value.</param>
		public PropertyDataAccessorChangedRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object rawValue, bool isRawValueString) : this(routedEvent, propertyDataAccessor, rawValue, isRawValueString, null) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDataAccessorChangedRoutedEventArgs" /> class.
		/// </summary>
		/// <param name="routedEvent">The <see cref="RoutedEvent"/> to route.</param>
		/// <param name="propertyDataAccessor">The target <see cref="IPropertyDataAccessor"/>.</param>
		/// <param name="rawValue">The new raw value that is being assigned to <see cref="IPropertyDataAccessor.RawValue"/>.</param>
		/// <param name="isRawValueString">A value indicating whether the raw value is a <see langword="string"/> value.</param>
		/// <param name="source">An object equivalent to <see cref="P:System.Windows.RoutedEventArgs.Source"/>.</param>
		public PropertyDataAccessorChangedRoutedEventArgs(RoutedEvent routedEvent, IPropertyDataAccessor propertyDataAccessor, object rawValue, bool isRawValueString, object source) : base(routedEvent, propertyDataAccessor, source) {
			this.RawValue = rawValue;
			this.IsRawValueString = isRawValueString;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="RawValue"/> is a <see langword="string"/> value.
		/// </summary>
		/// <value><see langword="true"/> if <see cref="RawValue"/> is a <see langword="string"/>; otherwise, <see langword="false"/>.</value>
		public bool IsRawValueString { get => isRawValueString; private set => isRawValueString = value; }

		/// <summary>
		/// Gets the new raw value that is being assigned to <see cref="IPropertyDataAccessor.RawValue"/>.
		/// </summary>
		/// <value>An <c>object</c> value.</value>
		public object RawValue { get => rawValue; private set => rawValue = value; }

	}

}
