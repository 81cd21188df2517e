using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {

	/// <summary>
	/// Represents a property view item that displays a property value for editing in an <see cref="PropertyGrid"/>.
	/// </summary>
	public class PropertyGridPropertyItem : PropertyGridItem, IDataAccessorNotifier, IPropertyDataAccessor {

		/// <summary>
		/// Identifies the <see cref="CanReset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CanResetProperty = DependencyProperty.Register("CanReset", typeof(bool?), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnCanResetValueChanged), new CoerceValueCallback(CoerceCanResetValue)
		));

		/// <summary>
		/// Identifies the <see cref="Category"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(string), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null
		));

		/// <summary>
		/// Identifies the <see cref="DefaultValue"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(object), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnDefaultValueChanged)
		));

		/// <summary>
		/// Identifies the <see cref="IsLimitedToStandardValues"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsLimitedToStandardValuesProperty = DependencyProperty.Register("IsLimitedToStandardValues", typeof(bool?), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnIsLimitedToStandardValuesChanged), new CoerceValueCallback(CoerceIsLimitedToStandardValuesValue)
		));

		/// <summary>
		/// Identifies the <see cref="IsModified"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsModifiedProperty = DependencyProperty.Register("IsModified", typeof(bool?), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnIsModifiedValueChanged), new CoerceValueCallback(CoerceIsModifiedValue)
		));

		/// <summary>
		/// Identifies the <see cref="IsReadOnly"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			false, new PropertyChangedCallback(OnIsReadOnlyChanged)
		));

		/// <summary>
		/// Identifies the <see cref="NameTemplate"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty NameTemplateProperty = DependencyProperty.Register("NameTemplate", typeof(DataTemplate), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null
		));

		/// <summary>
		/// Identifies the <see cref="NameTemplateSelector"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty NameTemplateSelectorProperty = DependencyProperty.Register("NameTemplateSelector", typeof(DataTemplateSelector), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null
		));

		/// <summary>
		/// Identifies the <see cref="StandardValues"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StandardValuesProperty = DependencyProperty.Register("StandardValues", typeof(IEnumerable), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnStandardValuesChanged), new CoerceValueCallback(CoerceStandardValuesValue)
		));

		/// <summary>
		/// Identifies the <see cref="Value"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnValueChanged), new CoerceValueCallback(CoerceValueValue)
		));

		/// <summary>
		/// Identifies the <see cref="ValueName"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueNameProperty = DependencyProperty.Register("ValueName", typeof(string), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnValueNameChanged), new CoerceValueCallback(CoerceValueNameValue)
		));

		/// <summary>
		/// Identifies the <see cref="ValueTemplate"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueTemplateProperty = DependencyProperty.Register("ValueTemplate", typeof(DataTemplate), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null
		));

		/// <summary>
		/// Identifies the <see cref="ValueTemplateSelector"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueTemplateSelectorProperty = DependencyProperty.Register("ValueTemplateSelector", typeof(DataTemplateSelector), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null
		));

		/// <summary>
		/// Identifies the <see cref="ValueType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.Register("ValueType", typeof(Type), typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnValueTypeChanged), new CoerceValueCallback(CoerceValueTypeValue)
		));

		/// <summary>
		/// Occurs when the property value is changing or has changed.
		/// </summary>
		public event RoutedEventHandler Notify;

		/// <summary>
		/// Initializes static members of the <see cref="PropertyGridPropertyItem"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static PropertyGridPropertyItem() {
			// Override the metadata of the inherited properties
			DisplayNameProperty.OverrideMetadata(typeof(PropertyGridPropertyItem), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDisplayNameChanged), new CoerceValueCallback(CoerceDisplayNameValue)));
		}

		/// <summary>
		/// Gets the get value callback for <see cref="CanResetProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns <c>true</c> if the value differs from the default value and the base value is <c>null</c>.
		/// </remarks>
		private static object CoerceCanResetValue(DependencyObject d, object baseValue) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;

			if (baseValue == null) {
				if ((propertyItem.Value == null) && (propertyItem.DefaultValue == null))
					return false;

				if ((propertyItem.Value == null) || (propertyItem.DefaultValue == null))
					return true;

				return !propertyItem.Value.Equals(propertyItem.DefaultValue);
			}

			return baseValue;
		}

		/// <summary>
		/// Gets the get value callback for <see cref="DisplayNameProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns <see cref="ValueName"/> if the base value is <c>null</c>.
		/// </remarks>
		private static object CoerceDisplayNameValue(DependencyObject d, object baseValue) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			return (baseValue != null ? baseValue : propertyItem.ValueName);
		}

		/// <summary>
		/// Gets the get value callback for <see cref="IsLimitedToStandardValuesProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns whether the standard values of the type converter are exclusive if the base value is <c>null</c>.
		/// </remarks>
		private static object CoerceIsLimitedToStandardValuesValue(DependencyObject d, object baseValue) {
			if (baseValue == null) {
				PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;

				// Get the type converter
				TypeConverter converter = null;
				if (propertyItem.Value != null)
					converter = TypeDescriptor.GetConverter(propertyItem.Value);
				else if (propertyItem.ValueType != null)
					converter = TypeDescriptor.GetConverter(propertyItem.ValueType);

				// Return true if the converter is restricted to standard values
				if ((converter != null) && (converter.GetStandardValuesSupported()))
					return converter.GetStandardValuesExclusive();

				return false;
			}

			return baseValue;
		}

		/// <summary>
		/// Gets the get value callback for <see cref="IsModifiedProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns <c>true</c> if the current value is different from the default value.
		/// </remarks>
		private static object CoerceIsModifiedValue(DependencyObject d, object baseValue) {
			if (baseValue == null) {
				PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;

				object defaultValue = propertyItem.DefaultValue;
				object value = propertyItem.Value;

				if ((defaultValue == null) || (value == null))
					return (defaultValue != null) || (value != null);

				return !defaultValue.Equals(value);
			}

			return baseValue;
		}

		/// <summary>
		/// Gets the get value callback for <see cref="StandardValuesProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns a list of standard values if the base value is <c>null</c>.
		/// </remarks>
		private static object CoerceStandardValuesValue(DependencyObject d, object baseValue) {
			if (baseValue == null) {
				PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;

				// Get the type converter
				TypeConverter converter = null;
				if (propertyItem.Value != null)
					converter = TypeDescriptor.GetConverter(propertyItem.Value);
				else if (propertyItem.ValueType != null)
					converter = TypeDescriptor.GetConverter(propertyItem.ValueType);

				// Return the standard values
				if ((converter != null) && (converter.GetStandardValuesSupported())) {
					ICollection standardValues = converter.GetStandardValues();
					if ((standardValues != null) && (standardValues.Count > 0)) {
						object[] result = new object[standardValues.Count];
						standardValues.CopyTo(result, 0);
						return result;
					}
				}

				return null;
			}

			return baseValue;
		}

		/// <summary>
		/// Gets the get value callback for <see cref="ValueProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		private static object CoerceValueValue(DependencyObject d, object baseValue) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;

			PropertyDataAccessorChangingRoutedEventArgs e = new PropertyDataAccessorChangingRoutedEventArgs(PropertyGrid.PropertyChangingEvent, propertyItem, baseValue, false);
			propertyItem.OnNotify(e);

			return e.RawValue;
		}

		/// <summary>
		/// Gets the get value callback for <see cref="ValueNameProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns the current binding path for <see cref="ValueProperty"/> if the base value is <c>null</c>.
		/// </remarks>
		private static object CoerceValueNameValue(DependencyObject d, object baseValue) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;

			if (baseValue == null) {
				if (propertyItem.Value != null) {
					BindingExpression bindingExpression = propertyItem.GetBindingExpression(ValueProperty);
					if (bindingExpression != null)
						if (bindingExpression.ParentBinding != null)
							if (bindingExpression.ParentBinding.Path != null)
								return bindingExpression.ParentBinding.Path.Path;
				}

				return null;
			}

			return baseValue;
		}

		/// <summary>
		/// Gets the get value callback for <see cref="ValueTypeProperty"/>.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="baseValue">The base value.</param>
		/// <returns>The result of the operation.</returns>
		/// <remarks>
		/// Returns the type of the current value if the base value is <c>null</c>.
		/// </remarks>
		private static object CoerceValueTypeValue(DependencyObject d, object baseValue) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			return ((baseValue != null) ? baseValue : (propertyItem.Value != null ? propertyItem.Value.GetType() : null));
		}

		/// <summary>
		/// Called when the value of <see cref="CanResetProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnCanResetValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.CanReset");
		}

		/// <summary>
		/// Called when the value of <see cref="DefaultValueProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnDefaultValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.CoerceValue(CanResetProperty);
			propertyItem.CoerceValue(IsModifiedProperty);
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.Converter");
		}

		/// <summary>
		/// Called when the value of <see cref="DisplayNameProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnDisplayNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.DisplayName");
		}

		/// <summary>
		/// Called when the value of <see cref="IsLimitedToStandardValuesProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnIsLimitedToStandardValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.IsLimitedToStandardValues");
		}

		/// <summary>
		/// Called when the value of <see cref="IsModifiedProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnIsModifiedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.IsModified");
		}

		/// <summary>
		/// Called when the value of <see cref="IsReadOnlyProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.IsReadOnly");
		}

		/// <summary>
		/// Called when the value of <see cref="StandardValuesProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnStandardValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.StandardValuesAsStrings");
		}

		/// <summary>
		/// Called when the value of <see cref="ValueProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.CoerceValue(CanResetProperty);
			propertyItem.CoerceValue(IsLimitedToStandardValuesProperty);
			propertyItem.CoerceValue(IsModifiedProperty);
			propertyItem.CoerceValue(StandardValuesProperty);
			propertyItem.CoerceValue(ValueNameProperty);
			propertyItem.CoerceValue(ValueTypeProperty);
			((IPropertyDataAccessor)propertyItem).Refresh();
			propertyItem.OnNotify(new PropertyDataAccessorChangedRoutedEventArgs(PropertyGrid.PropertyChangedEvent, propertyItem, e.NewValue, false));
		}

		/// <summary>
		/// Called when the value of <see cref="ValueNameProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnValueNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.CoerceValue(DisplayNameProperty);
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.NameTemplateKey");
		}

		/// <summary>
		/// Called when the value of <see cref="ValueTypeProperty"/> is changed.
		/// </summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		private static void OnValueTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PropertyGridPropertyItem propertyItem = (PropertyGridPropertyItem)d;
			propertyItem.CoerceValue(IsLimitedToStandardValuesProperty);
			propertyItem.CoerceValue(StandardValuesProperty);
			propertyItem.OnPropertyChanged("IPropertyDataAccessor.Converter");
		}

		/// <summary>
		/// Gets the category of the specified property item.
		/// </summary>
		/// <param name="propertyItem">The property item.</param>
		/// <returns>The category of the property item.</returns>
		private static string GetCategoryValue(PropertyGridPropertyItem propertyItem) {
			return propertyItem.Category;
		}

		/// <summary>
		/// Gets the type converter for the current value, or for the value type if there is no value.
		/// </summary>
		/// <param name="propertyItem">The property item.</param>
		/// <returns>The type converter, or <c>null</c> if none could be determined.</returns>
		private TypeConverter GetConverter(PropertyGridPropertyItem propertyItem) {
			object value = this.Value;
			if (value != null)
				return TypeDescriptor.GetConverter(value);

			Type valueType = this.ValueType;
			if (valueType != null)
				return TypeDescriptor.GetConverter(valueType);

			return null;
		}

		/// <summary>
		/// Converts the specified string to a value using the type converter.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <returns>The converted value, or <c>null</c> if no conversion is possible.</returns>
		private object ConvertStringToObject(string value) {
			TypeConverter converter = ((IPropertyDataAccessor)this).Converter;
			if ((converter != null) && (converter.CanConvertFrom(typeof(string))))
				return converter.ConvertFrom(value);

			return null;
		}

		/// <summary>
		/// Converts the specified value to a string using the type converter.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The value as a string, or <c>null</c> if the value is <c>null</c>.</returns>
		private string ConvertObjectToString(object value) {
			TypeConverter converter = ((IPropertyDataAccessor)this).Converter;
			if ((converter != null) && (converter.CanConvertTo(typeof(string))))
				return (string)converter.ConvertTo(value, typeof(string));

			if (value == null)
				return null;

			return value.ToString();
		}

		/// <summary>
		/// Gets or sets a value indicating whether this property can be reset.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <c>true</c> if this property can be reset; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// If this value is <c>null</c>, it is determined by comparing <see cref="Value"/> with <see cref="DefaultValue"/>.
		/// </remarks>
		public virtual bool? CanReset {
			get { return (bool?)GetValue(CanResetProperty); }
			set { SetValue(CanResetProperty, value); }
		}

		/// <summary>
		/// Gets or sets the category that this property belongs to in the <see cref="PropertyGrid"/>.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The category that this property belongs to in the <see cref="PropertyGrid"/>.
		/// </returns>
		public virtual string Category {
			get { return (string)GetValue(CategoryProperty); }
			set { SetValue(CategoryProperty, value); }
		}

		/// <summary>
		/// Gets or sets the default value of this property.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The default value of this property.
		/// </returns>
		public virtual object DefaultValue {
			get { return GetValue(DefaultValueProperty); }
			set { SetValue(DefaultValueProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this property can only have values defined in <see cref="StandardValues"/>.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <c>true</c> if this property can only have values defined in <see cref="StandardValues"/>; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool? IsLimitedToStandardValues {
			get { return (bool?)GetValue(IsLimitedToStandardValuesProperty); }
			set { SetValue(IsLimitedToStandardValuesProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the value of this property has moved from its default value.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <c>true</c> if the value of this property moved from its default value; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// If this value is <c>null</c>, it is determined by comparing <see cref="Value"/> with <see cref="DefaultValue"/>.
		/// </remarks>
		public virtual bool? IsModified {
			get { return (bool?)GetValue(IsModifiedProperty); }
			set { SetValue(IsModifiedProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this property is read-only.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <see langword="true"/> to mark the property as read-only; otherwise, <see langword="false"/>.
		/// </returns>
		public virtual bool IsReadOnly {
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		/// <summary>
		/// Raises the Notify event.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> object with event arguments.</param>
		protected virtual void OnNotify(RoutedEventArgs e) {
			RoutedEventHandler action = this.Notify;
			if (action != null)
				action(this, e);
		}

		/// <summary>
		/// Gets or sets the name <see cref="DataTemplate"/> used to display the property name.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The name <see cref="DataTemplate"/> used to display the property name.
		/// </returns>
		public virtual DataTemplate NameTemplate {
			get { return (DataTemplate)GetValue(NameTemplateProperty); }
			set { SetValue(NameTemplateProperty, value); }
		}

		/// <summary>
		/// Gets or sets the <see cref="DataTemplateSelector"/> that chooses the name DataTemplate to use.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The <see cref="DataTemplateSelector"/> that chooses the name DataTemplate to use.
		/// </returns>
		public virtual DataTemplateSelector NameTemplateSelector {
			get { return (DataTemplateSelector)GetValue(NameTemplateSelectorProperty); }
			set { SetValue(NameTemplateSelectorProperty, value); }
		}

		/// <summary>
		/// Resets the value of this property to its default value.
		/// </summary>
		public virtual void Reset() {
			this.Value = this.DefaultValue;
		}

		/// <summary>
		/// Gets or sets a collection that contains the list of values that the value of this property can accept.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// A collection that contains the list of values that the value of this property can accept.
		/// </returns>
		public virtual IEnumerable StandardValues {
			get { return (IEnumerable)GetValue(StandardValuesProperty); }
			set { SetValue(StandardValuesProperty, value); }
		}

		/// <summary>
		/// Gets or sets the current value of this property.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The current value of this property.
		/// </returns>
		public virtual object Value {
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Gets or sets the name of the value.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The name of the value.
		/// </returns>
		/// <remarks>
		/// If not set, the value is taken from the binding path of <strong>Value</strong>, if it is databound.
		/// </remarks>
		public virtual string ValueName {
			get { return (string)GetValue(ValueNameProperty); }
			set { SetValue(ValueNameProperty, value); }
		}

		/// <summary>
		/// Gets or sets the value <see cref="DataTemplate"/> that is used to display the value.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The value <see cref="DataTemplate"/> that is used to display the value.
		/// </returns>
		public virtual DataTemplate ValueTemplate {
			get { return (DataTemplate)GetValue(ValueTemplateProperty); }
			set { SetValue(ValueTemplateProperty, value); }
		}

		/// <summary>
		/// Gets or sets the <see cref="DataTemplateSelector"/> that chooses the value DataTemplate to use.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The <see cref="DataTemplateSelector"/> that chooses the value DataTemplate to use.
		/// </returns>
		public virtual DataTemplateSelector ValueTemplateSelector {
			get { return (DataTemplateSelector)GetValue(ValueTemplateSelectorProperty); }
			set { SetValue(ValueTemplateSelectorProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of the current value.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The type of the current value.
		/// </returns>
		public virtual Type ValueType {
			get { return (Type)GetValue(ValueTypeProperty); }
			set { SetValue(ValueTypeProperty, value); }
		}

		/// <summary>
		/// Always returns <c>false</c>.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool IPropertyDataAccessor.CanAddChild {
			get { return false; }
		}

		/// <summary>
		/// Always returns <c>false</c>.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool IPropertyDataAccessor.CanRemove {
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this property can be reset.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <c>true</c> if this property can be reset; otherwise, <c>false</c>.
		/// </returns>
		bool IPropertyDataAccessor.CanReset {
			get {
				bool? canReset = this.CanReset;
				return (canReset.HasValue ? canReset.Value : false);
			}
		}

		/// <summary>
		/// Gets the category that this property belongs to in the <see cref="PropertyGrid"/>.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The category that this property belongs to in the <see cref="PropertyGrid"/>.
		/// </returns>
		string IPropertyDataAccessor.Category {
			get {
				return (this.Dispatcher.CheckAccess() ? GetCategoryValue(this) : (string)this.Dispatcher.Invoke(DispatcherPriority.Normal, new Converter<PropertyGridPropertyItem, string>(GetCategoryValue), this));
			}
		}

		/// <summary>
		/// Gets the type converter for the <see cref="Value"/> of this property.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The type converter for the <see cref="Value"/> of this property.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		TypeConverter IPropertyDataAccessor.Converter {
			get {
				Converter<PropertyGridPropertyItem, TypeConverter> query = GetConverter;
				return (this.Dispatcher.CheckAccess() ? query(this) : (TypeConverter)this.Dispatcher.Invoke(DispatcherPriority.Normal, query, this));
			}
		}

		/// <summary>
		/// Gets a value indicating whether this property can only have values defined in <see cref="StandardValues"/>.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <c>true</c> if this property can only have values defined in <see cref="StandardValues"/>; otherwise, <c>false</c>.
		/// </returns>
		bool IPropertyDataAccessor.IsLimitedToStandardValues {
			get {
				bool? isLimitedToStandardValues = this.IsLimitedToStandardValues;
				return (isLimitedToStandardValues.HasValue ? isLimitedToStandardValues.Value : false);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this property is "mergable" with the same property name.
		/// </summary>
		/// <value></value>
		/// <returns><see langword="true"/> if this property is "mergable" with the same property name;
		/// otherwise, <see langword="false"/>.</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsMergable {
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the value of this property has moved from its default value.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <c>true</c> if the value of this property moved from its default value; otherwise, <c>false</c>.
		/// </returns>
		bool IPropertyDataAccessor.IsModified {
			get {
				bool? isModified = this.IsModified;
				return (isModified.HasValue ? isModified.Value : false);
			}
		}

		/// <summary>
		/// Always returns <c>null</c>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object NameTemplateKey {
			get { return null; }
		}

		/// <summary>
		/// Called when a child <see cref="IPropertyDataAccessor"/> object is removed.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IPropertyDataAccessor.OnRemoved(IPropertyDataAccessor propertyDataAccessor) {
		}

		/// <summary>
		/// Always returns <c>null</c>.
		/// </summary>
		IPropertyDataAccessor IPropertyDataAccessor.Parent {
			get { return null; }
		}

		/// <summary>
		/// Causes the <see cref="IPropertyDataAccessor"/> to update its displayed values.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IPropertyDataAccessor.Refresh() {
			this.OnPropertyChanged("IPropertyDataAccessor.NameTemplateKey");
			this.OnPropertyChanged("IPropertyDataAccessor.Target");
			this.OnPropertyChanged("IPropertyDataAccessor.ValueTemplateKey");
		}

		/// <summary>
		/// Always does nothing.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IPropertyDataAccessor.AddChild() {
		}

		/// <summary>
		/// Always does nothing.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IPropertyDataAccessor.Remove() {
		}

		/// <summary>
		/// Gets a collection that contains the list of values that the value of this property can accept, as strings.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// A collection that contains the list of values that the value of this property can accept, as strings.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		IEnumerable<string> IPropertyDataAccessor.StandardValuesAsStrings {
			get {
				// Get the standard values if it exists
				IEnumerable standardValues = this.StandardValues;
				if (standardValues != null) {
					List<string> result = new List<string>();
					foreach (object value in standardValues) {
						string stringValue = ConvertObjectToString(value);
						if (stringValue != null)
							result.Add(stringValue);
					}

					if (result.Count > 0)
						return result;
				}

				return null;
			}
		}

		/// <summary>
		/// Always returns <c>null</c>.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		object IPropertyDataAccessor.Target {
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the value of this property as a string.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The value of this property as a string.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		string IPropertyDataAccessor.ValueAsString {
			get { return ConvertObjectToString(this.Value); }
			set { this.Value = ConvertStringToObject(value); }
		}

		/// <summary>
		/// Gets an <see cref="Array"/> object that contains the current value.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// An <see cref="Array"/> object that contains the current value.
		/// </returns>
		public object[] Values {
			get { return new object[] { this.Value }; }
		}

		/// <summary>
		/// Always returns <c>null</c>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object ValueTemplateKey {
			get { return null; }
		}

	}
}
