using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Provides a boolean filter capability for <see cref="IPropertyDataAccessor"/> objects.
	/// </summary>
	[DesignTimeVisible(false)]
	public class PropertyBooleanFilter : BooleanFilterBase {

		/// <summary>
		/// Identifies the <see cref="Source"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source",
			typeof(PropertyBooleanFilterSource), typeof(PropertyBooleanFilter), new FrameworkPropertyMetadata(PropertyBooleanFilterSource.IsReadOnly,
			new PropertyChangedCallback(OnSourcePropertyChanged)));

		/// <summary>
		/// Called when <see cref="SourceProperty"/> is changed.
		/// </summary>
		private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyBooleanFilter obj = (PropertyBooleanFilter)d;
			obj.OnFilterChanged();
		}

		/// <summary>
		/// Gets or sets the property value source that is filtered.
		/// </summary>
		/// <value>A <see cref="PropertyBooleanFilterSource"/> value representing the source.  The default value is 
		/// <see cref="PropertyBooleanFilterSource.IsReadOnly"/>.</value>
		public PropertyBooleanFilterSource Source {
			get { return (PropertyBooleanFilterSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		/// <summary>
		/// Applies the current filter to the specified <see cref="IDataAccessor"/> object.
		/// </summary>
		/// <param name="dataAccessor">The <see cref="IDataAccessor"/> to filter.</param>
		/// <returns><see langword="true"/> if the filter is matched; otherwise, <c>false</c>.</returns>
		public override bool Filter(IDataAccessor dataAccessor) {
			if (this.IsEnabled) {
				IPropertyDataAccessor propertyDataAccessor = dataAccessor as IPropertyDataAccessor;
				if (propertyDataAccessor != null) {
					bool value = true;

					switch (Source) {
						case PropertyBooleanFilterSource.CanReset:
							value = propertyDataAccessor.CanReset;
							break;
						case PropertyBooleanFilterSource.IsLimitedToStandardValues:
							value = propertyDataAccessor.IsLimitedToStandardValues;
							break;
						case PropertyBooleanFilterSource.IsMergable:
							value = propertyDataAccessor.IsMergable;
							break;
						case PropertyBooleanFilterSource.IsModified:
							value = propertyDataAccessor.IsModified;
							break;
						case PropertyBooleanFilterSource.IsReadOnly:
							value = propertyDataAccessor.IsReadOnly;
							break;
					}

					return Filter(value);
				}
			}

			return false;
		}
	}

}
