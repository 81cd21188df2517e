using System;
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
	/// Provides a string filter capability for <see cref="IPropertyDataAccessor"/> objects.
	/// </summary>
	[DesignTimeVisible(false)]
	public class PropertyStringFilter : StringFilterBase {

		/// <summary>
		/// Identifies the <see cref="Source"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source",
			typeof(PropertyStringFilterSource), typeof(PropertyStringFilter), new FrameworkPropertyMetadata(PropertyStringFilterSource.ValueName,
			new PropertyChangedCallback(OnSourcePropertyChanged)));

		/// <summary>
		/// Called when <see cref="SourceProperty"/> is changed.
		/// </summary>
		private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyStringFilter obj = (PropertyStringFilter)d;
			obj.OnFilterChanged();
		}

		/// <summary>
		/// Gets or sets the property value source that is filtered.
		/// </summary>
		/// <value>A <see cref="PropertyStringFilterSource"/> value representing the source.  The default value is 
		/// <see cref="PropertyStringFilterSource.ValueName"/>.</value>
		public PropertyStringFilterSource Source {
			get { return (PropertyStringFilterSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		/// <summary>
		/// Applies the current filter to the specified <see cref="IDataAccessor"/> object.
		/// </summary>
		/// <param name="dataAccessor">The <see cref="IDataAccessor"/> to filter.</param>
		/// <returns><see langword="true"/> if the filter is matched; otherwise, <see langword="false"/>.</returns>
		public override bool Filter(IDataAccessor dataAccessor) {
			if (this.IsEnabled) {
				IPropertyDataAccessor propertyDataAccessor = dataAccessor as IPropertyDataAccessor;
				if (propertyDataAccessor != null) {
					string value = null;

					switch (Source) {
						case PropertyStringFilterSource.Category:
							value = propertyDataAccessor.Category;
							break;
						case PropertyStringFilterSource.DisplayName:
							value = propertyDataAccessor.DisplayName;
							break;
						case PropertyStringFilterSource.Description:
							value = propertyDataAccessor.Description;
							break;
						case PropertyStringFilterSource.ValueName:
							value = propertyDataAccessor.ValueName;
							break;
						case PropertyStringFilterSource.ValueType:
							if (propertyDataAccessor.ValueType != null)
								value = propertyDataAccessor.ValueType.Name;
							break;
					}

					if (value != null)
						return Filter(value);
				}
			}

			return false;
		}

	}
}
