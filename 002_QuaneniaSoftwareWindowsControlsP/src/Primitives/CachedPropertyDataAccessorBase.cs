using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Provides a base type used to customize access to property data.
	/// </summary>
	/// <remarks>
	/// Properties that use the <c>protected virtual</c> accessor methods are designed to
	/// cache values.  Any code that affects the value should call the appropriate <c>OnXXXChanged</c>
	/// protected method after making changes that affect the cached value.
	/// </remarks>
	public abstract class CachedPropertyDataAccessorBase : PropertyDataAccessorBase {

		private enum Flags {
			CanAddChild = 0,
			CanRemove = 1,
			Category = 2,
			Converter = 3,
			Description = 4,
			DisplayName = 5,
			IsLimitedToStandardValues = 6,
			IsMergable = 7,
			IsModified = 8,
			IsReadOnly = 9,
			NameTemplate = 10,
			NameTemplateKey = 11,
			NameTemplateSelector = 12,
			SortImportance = 13,
			StandardValues = 14,
			StandardValuesAsStrings = 15,
			Value = 16,
			ValueAsString = 17,
			ValueName = 18,
			Values = 19,
			ValueTemplate = 20,
			ValueTemplateKey = 21,
			ValueTemplateSelector = 22,
			ValueType = 23,
		}

		private bool												canAddChild;
		private bool												canRemove;
		private string												category;
		private TypeConverter												converter;
		private string												description;
		private string												displayName;
		private bool												isLimitedToStandardValues;
		private bool												isMergable					= true;
		private bool												isModified;
		private bool												isReadOnly;
		private DataTemplate										nameTemplate;
		private object												nameTemplateKey;
		private DataTemplateSelector								nameTemplateSelector;
		private PropertyGridSortImportance							sortImportance				= PropertyGridSortImportance.Properties;
		private IEnumerable											standardValues;
		private IEnumerable<string>									standardValuesAsStrings;
		private object												standardValue;
		private string												standardValueAsString;
		private string												valueName;
		private object[]											values;
		private DataTemplate										valueTemplate;
		private object												valueTemplateKey;
		private DataTemplateSelector								valueTemplateSelector;
		private Type												valueType;
		private System.Collections.BitArray							accessFlags					= new System.Collections.BitArray(64);

		/// <summary>
		/// Initializes a new instance of the <see cref="CachedPropertyDataAccessorBase"/> class.
		/// </summary>
		protected CachedPropertyDataAccessorBase() {
		}

		/// <summary>
		/// Returns whether the sub-properties for the value can be added via reflection.
		/// </summary>
		/// <value>
		/// <c>true</c> if the sub-properties for the value can be added via reflection; otherwise, <c>false</c>.
		/// </value>
		public override bool CanAddChild {
			get {
				if (!this.accessFlags[(int)Flags.CanAddChild]) {
					this.canAddChild = this.CanAddChildInternal;
					this.accessFlags[(int)Flags.CanAddChild] = true;
				}
				return this.canAddChild;
			}
		}
		/// <summary>
		/// Gets whether sub-properties for the value can be added via reflection.
		/// </summary>
		/// <value>
		/// <c>true</c> if the sub-properties for the value can be added via reflection; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool CanAddChildInternal {
			get { return false; }
		}

		/// <summary>
		/// Returns whether the data value can be removed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the data value can be removed; otherwise, <c>false</c>.
		/// </value>
		public override bool CanRemove {
			get {
				if (!this.accessFlags[(int)Flags.CanRemove]) {
					this.canRemove = this.CanRemoveInternal;
					this.accessFlags[(int)Flags.CanRemove] = true;
				}
				return this.canRemove;
			}
		}
		/// <summary>
		/// Gets whether the data value can be removed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the data value can be removed; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool CanRemoveInternal {
			get { return false; }
		}

		/// <summary>
		/// Returns the category to which the member belongs.
		/// </summary>
		/// <value>The category to which the member belongs.</value>
		public override string Category {
			get {
				if (!this.accessFlags[(int)Flags.Category]) {
					this.category = this.CategoryInternal;
					this.accessFlags[(int)Flags.Category] = true;
				}
				return this.category;
			}
		}
		/// <summary>
		/// Gets the category to which the member belongs.
		/// </summary>
		/// <value>The category to which the member belongs.</value>
		protected virtual string CategoryInternal {
			get { return null; }
		}

		/// <summary>
		/// Returns a type converter for converting between the data value and editor representations.
		/// </summary>
		/// <value>
		/// A <see cref="TypeConverter"/> for converting between the data value and editor representations;
		/// otherwise, <c>null</c>.
		/// </value>
		public override TypeConverter Converter {
			get {
				if (!this.accessFlags[(int)Flags.Converter]) {
					this.converter = this.ConverterInternal;
					this.accessFlags[(int)Flags.Converter] = true;
				}
				return this.converter;
			}
		}
		/// <summary>
		/// Gets a type converter for converting between the data value and editor representations.
		/// </summary>
		/// <value>
		/// A <see cref="TypeConverter"/> for converting between the data value and editor representations;
		/// otherwise, <c>null</c>.
		/// </value>
		protected virtual TypeConverter ConverterInternal {
			get {
				var value = this.Value;
				if (value != null)
					return TypeDescriptor.GetConverter(value);
				var valueType = this.ValueType;
				if (valueType != null)
					return TypeDescriptor.GetConverter(valueType);
				return null;
			}
		}

		/// <summary>
		/// Converts the value from a string to the appropriate type.
		/// </summary>
		/// <param name="value">A <see cref="String"/> representing the value.</param>
		/// <returns>
		/// An <see cref="Object"/> representing the value within the object's type.
		/// </returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "converter")]
		protected virtual object ConvertFromString(string value) {
			var converter = this.Converter;
			ITypeDescriptorContext context = this as ITypeDescriptorContext;
			if ((converter != null) && (converter.CanConvertFrom(context, typeof(string))))
				return converter.ConvertFrom(context, null, value);
			return null;
		}

		/// <summary>
		/// Converts the value from its encapsulated type to a string.
		/// </summary>
		/// <param name="value">An <see cref="Object"/> representing the value within the object's type.</param>
		/// <returns>
		/// A <see cref="String"/> representing the value.
		/// </returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "converter")]
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected virtual string ConvertToString(object value) {
			var converter = this.Converter;
			ITypeDescriptorContext context = this as ITypeDescriptorContext;
			if (converter != null) {
				bool canConvert = false;
				bool canConvertNoException = false;

				if ((converter is KeyConverter) || 
					(converter is KeyGestureConverter) || 
					(converter is InputScopeNameConverter) || 
					(converter is MouseActionConverter) || 
					(converter is MouseGestureConverter) || 
					(converter is FontFamilyConverter) || 
					(converter is BrushConverter) || 
					(converter is GeometryConverter) || 
					(converter is PathFigureCollectionConverter) || 
					(converter is TransformConverter) || 
					(converter is ImageSourceConverter) || 
					(converter is ModifierKeysConverter))
					canConvertNoException = true;
				else {
					try {
						canConvert = converter.CanConvertTo(context, typeof(string));
					}
					catch (ArgumentException) {
						canConvertNoException = true;
					}
					catch (Exception) {
					}
				}

				if (canConvertNoException && !canConvert) {
					try {
						CustomTypeDescriptorContext contextToUse = new CustomTypeDescriptorContext();
						contextToUse.Container = (context != null ? context.Container : null);
						contextToUse.Instance = value;
						contextToUse.PropertyDescriptor = (context != null ? context.PropertyDescriptor : null);
						canConvert = converter.CanConvertTo(contextToUse, typeof(string));
					}
					catch (Exception) {
						canConvert = false;
					}
				}
				if (canConvert) {
					try {
						return (string)converter.ConvertTo(context, null, value, typeof(string));
					}
					catch (Exception) {
					}
				}
			}
			if (value != null)
				return value.ToString();
			return null;
		}

		/// <summary>
		/// Gets a description of the member.
		/// </summary>
		/// <value>A description of the member.</value>
		public override string Description {
			get {
				if (!this.accessFlags[(int)Flags.Description]) {
					this.description = this.DescriptionInternal;
					this.accessFlags[(int)Flags.Description] = true;
				}
				return this.description;
			}
		}
		/// <summary>
		/// Gets a description of the member.
		/// </summary>
		/// <value>A description of the member.</value>
		protected virtual string DescriptionInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets the name that can be displayed in the grid.
		/// </summary>
		/// <value>The name that can be displayed in the grid.</value>
		public override string DisplayName {
			get {
				if (!this.accessFlags[(int)Flags.DisplayName]) {
					this.displayName = this.DisplayNameInternal;
					this.accessFlags[(int)Flags.DisplayName] = true;
				}
				return this.displayName;
			}
		}
		/// <summary>
		/// Gets the name that can be displayed in the grid.
		/// </summary>
		/// <value>The name that can be displayed in the grid.</value>
		protected virtual string DisplayNameInternal {
			get { return this.ValueName; }
		}

		/// <summary>
		/// Gets whether the property is limited to the standard values.
		/// </summary>
		/// <value>
		/// <c>true</c> if the property is limited to the standard values; otherwise, <c>false</c>.
		/// </value>
		public override bool IsLimitedToStandardValues {
			get {
				if (!this.accessFlags[(int)Flags.IsLimitedToStandardValues]) {
					this.isLimitedToStandardValues = this.IsLimitedToStandardValuesInternal;
					this.accessFlags[(int)Flags.IsLimitedToStandardValues] = true;
				}
				return this.isLimitedToStandardValues;
			}
		}
		/// <summary>
		/// Gets whether the property is limited to the standard values.
		/// </summary>
		/// <value>
		/// <c>true</c> if the property is limited to the standard values; otherwise, <c>false</c>.
		/// </value>
		protected abstract bool IsLimitedToStandardValuesInternal {
			get;
		}

		/// <summary>
		/// Gets whether the data value can be merged with other data values.
		/// </summary>
		/// <value>
		/// <c>true</c> if the data value can be merged with other data values; otherwise, <c>false</c>.
		/// </value>
		public override bool IsMergable {
			get {
				if (!this.accessFlags[(int)Flags.IsMergable]) {
					this.isMergable = this.IsMergableInternal;
					this.accessFlags[(int)Flags.IsMergable] = true;
				}
				return this.isMergable;
			}
		}
		/// <summary>
		/// Gets whether the data value can be merged with other data values.
		/// </summary>
		/// <value>
		/// <c>true</c> if the data value can be merged with other data values; otherwise, <c>false</c>.
		/// </value>
		protected abstract bool IsMergableInternal {
			get;
		}

		/// <summary>
		/// Gets whether the property has been modified.
		/// </summary>
		/// <value>
		/// <c>true</c> if the property has been modified; otherwise, <c>false</c>.
		/// </value>
		public override bool IsModified {
			get {
				if (!this.accessFlags[(int)Flags.IsModified]) {
					this.isModified = this.IsModifiedInternal;
					this.accessFlags[(int)Flags.IsModified] = true;
				}
				return this.isModified;
			}
		}
		/// <summary>
		/// Gets whether the property has been modified.
		/// </summary>
		/// <value>
		/// <c>true</c> if the property has been modified; otherwise, <c>false</c>.
		/// </value>
		protected abstract bool IsModifiedInternal {
			get;
		}

		/// <summary>
		/// Gets whether the property is read-only.
		/// </summary>
		/// <value>
		/// <c>true</c> if the property is read-only; otherwise, <c>false</c>.
		/// </value>
		public override bool IsReadOnly {
			get {
				if (!this.accessFlags[(int)Flags.IsReadOnly]) {
					this.isReadOnly = this.IsReadOnlyInternal;
					this.accessFlags[(int)Flags.IsReadOnly] = true;
				}
				return this.isReadOnly;
			}
		}
		/// <summary>
		/// Gets whether the property is read-only.
		/// </summary>
		/// <value>
		/// <c>true</c> if the property is read-only; otherwise, <c>false</c>.
		/// </value>
		protected abstract bool IsReadOnlyInternal {
			get;
		}

		/// <summary>
		/// Gets a data template that renders the name for the property.
		/// </summary>
		/// <value>
		/// The data template that renders the name for the property.
		/// </value>
		public override DataTemplate NameTemplate {
			get {
				if (!this.accessFlags[(int)Flags.NameTemplate]) {
					this.nameTemplate = this.NameTemplateInternal;
					this.accessFlags[(int)Flags.NameTemplate] = true;
				}
				return this.nameTemplate;
			}
		}
		/// <summary>
		/// Gets a data template that renders the name for the property.
		/// </summary>
		/// <value>
		/// The data template that renders the name for the property.
		/// </value>
		protected virtual DataTemplate NameTemplateInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets a resource key for a data template used to render the name for the property.
		/// </summary>
		/// <value>The resource key for a data template used to render the name for the property.</value>
		public override object NameTemplateKey {
			get {
				if (!this.accessFlags[(int)Flags.NameTemplateKey]) {
					this.nameTemplateKey = this.NameTemplateKeyInternal;
					this.accessFlags[(int)Flags.NameTemplateKey] = true;
				}
				return this.nameTemplateKey;
			}
		}
		/// <summary>
		/// Gets a resource key for a data template used to render the name for the property.
		/// </summary>
		/// <value>The resource key for a data template used to render the name for the property.</value>
		protected virtual object NameTemplateKeyInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets a data template selector for a data template that renders the name for the property.
		/// </summary>
		/// <value>
		/// The data template selector for a data template that renders the name for the property.
		/// </value>
		public override DataTemplateSelector NameTemplateSelector {
			get {
				if (!this.accessFlags[(int)Flags.NameTemplateSelector]) {
					this.nameTemplateSelector = this.NameTemplateSelectorInternal;
					this.accessFlags[(int)Flags.NameTemplateSelector] = true;
				}
				return this.nameTemplateSelector;
			}
		}
		/// <summary>
		/// Gets a data template selector for a <see cref="DataTemplate"/> that renders the name for the property.
		/// </summary>
		/// <value>
		/// The data template selector for a <see cref="DataTemplate"/> that renders the name for the property.
		/// </value>
		protected virtual DataTemplateSelector NameTemplateSelectorInternal {
			get { return null; }
		}

		/// <summary>
		/// Notifies the data accessor that its <see cref="CanRemove"/> property value has changed.
		/// </summary>
		protected void OnCanRemoveChanged() {
			this.accessFlags[(int)Flags.CanRemove] = false;
			this.OnPropertyChanged("CanRemove");
		}

		/// <summary>
		/// Notifies the data accessor that its <see cref="CanReset"/> property value has changed.
		/// </summary>
		protected void OnCanResetChanged() {
			this.OnPropertyChanged("CanReset");
		}

		/// <summary>
		/// Notifies the data accessor that its <see cref="IsModified"/> property value has changed.
		/// </summary>
		protected void OnIsModifiedChanged() {
			this.accessFlags[(int)Flags.IsModified] = false;
			this.OnPropertyChanged("IsModified");
		}

		/// <summary>
		/// Performs the necessary operations when the data accessor is removed.
		/// </summary>
		/// <param name="propertyDataAccessor">The <see cref="IPropertyDataAccessor"/> that was removed.</param>
		public override void OnRemoved(IPropertyDataAccessor propertyDataAccessor) {
		}

		/// <summary>
		/// Notifies the data accessor that its <see cref="Value"/> property value has changed.
		/// </summary>
		public virtual void OnValueChanged() {
			this.accessFlags[(int)Flags.Value] = false;
			this.accessFlags[(int)Flags.ValueAsString] = false;
			this.OnPropertyChanged("Value");
			this.OnPropertyChanged("ValueAsString");
			this.OnValuesChanged();
			var parent = this.Parent;
			if ((parent != null) && (this.ShouldNotifyParent))
				parent.Refresh();
		}

		/// <summary>
		/// Notifies the data accessor that its <see cref="Values"/> property value has changed.
		/// </summary>
		protected void OnValuesChanged() {
			this.accessFlags[(int)Flags.Values] = false;
			this.OnPropertyChanged("Values");
		}

		/// <summary>
		/// Gets the parent data accessor.
		/// </summary>
		/// <value>An <see cref="IPropertyDataAccessor"/> that represents the parent data accessor.</value>
		public override IPropertyDataAccessor Parent {
			get { return null; }
		}

		/// <summary>
		/// Refreshes the property's value.
		/// </summary>
		public override void Refresh() {
			this.OnValueChanged();
			this.OnIsModifiedChanged();
		}

		/// <summary>
		/// Removes the property's value.
		/// </summary>
		public override void Remove() {
		}

		/// <summary>
		/// Gets whether the parent should be notified when this data accessor notifies that its
		/// value has changed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the parent should be notified when this data accessor notifies that its
		/// value has changed; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool ShouldNotifyParent {
			get { return false; }
		}

		/// <summary>
		/// Gets the sort importance.
		/// </summary>
		/// <value>A <see cref="PropertyGridSortImportance" /> that represents the sort importance.</value>
		public override PropertyGridSortImportance SortImportance {
			get {
				if (!this.accessFlags[(int)Flags.SortImportance]) {
					this.sortImportance = this.SortImportanceInternal;
					this.accessFlags[(int)Flags.SortImportance] = true;
				}
				return this.sortImportance;
			}
		}
		/// <summary>
		/// Gets the sort importance.
		/// </summary>
		/// <value>A <see cref="PropertyGridSortImportance" /> that represents the sort importance.</value>
		protected virtual PropertyGridSortImportance SortImportanceInternal {
			get { return PropertyGridSortImportance.Properties; }
		}

		/// <summary>
		/// Returns an enumerable set of values from the constrained set of values
		/// that can be assigned to the value.
		/// </summary>
		/// <value>An <see cref="IEnumerable"/> representing the constrained set of values.</value>
		public override IEnumerable StandardValues {
			get {
				if (!this.accessFlags[(int)Flags.StandardValues]) {
					this.standardValues = this.StandardValuesInternal;
					this.accessFlags[(int)Flags.StandardValues] = true;
				}
				return this.standardValues;
			}
		}
		/// <summary>
		/// Gets an enumerable set of values from the constrained set of values
		/// that can be assigned to the value.
		/// </summary>
		protected virtual IEnumerable StandardValuesInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets an enumerable set of string values from the constrained set
		/// of values that can be assigned to the value, converted using
		/// the <see cref="Converter"/> property.
		/// </summary>
		/// <value>An <see cref="IEnumerable{T}"/> representing the constrained set of strings.</value>
		public override IEnumerable<string> StandardValuesAsStrings {
			get {
				if (!this.accessFlags[(int)Flags.StandardValuesAsStrings]) {
					this.standardValuesAsStrings = this.StandardValuesAsStringsInternal;
					this.accessFlags[(int)Flags.StandardValuesAsStrings] = true;
				}
				return this.standardValuesAsStrings;
			}
		}
		/// <summary>
		/// Gets an enumerable set of string values from the constrained set
		/// of values that can be assigned to the value, converted using
		/// the <see cref="Converter"/> property.
		/// </summary>
		/// <value>An <see cref="IEnumerable{T}"/> representing the constrained set of strings.</value>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "standardValues")]
		protected virtual IEnumerable<string> StandardValuesAsStringsInternal {
			get {
				var standardValues = this.StandardValuesInternal;
				if (standardValues != null) {
					var list = new System.Collections.Generic.List<string>();
					string value;
					foreach (var standardValue in standardValues) {
						value = this.ConvertToString(standardValue);
						if (value != null)
							list.Add(value);
					}
					if (list.Count > 0)
						return list;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>An <see cref="Object"/> that represents the value.</value>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		public override object Value {
			get {
				if (!this.accessFlags[(int)Flags.Value]) {
					this.standardValue = this.ValueInternal;
					this.accessFlags[(int)Flags.Value] = true;
				}
				return this.standardValue;
			}
			set {
				var e = new PropertyDataAccessorChangingRoutedEventArgs(PropertyGrid.PropertyChangingEvent, this, value, false);
				this.OnNotify(e);
				try {
					this.ValueInternal = e.RawValue;
					this.Refresh();
				}
				finally {
					this.OnNotify(new PropertyDataAccessorChangedRoutedEventArgs(PropertyGrid.PropertyChangedEvent, this, e.RawValue, false));
				}
			}
		}
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>An <see cref="Object"/> that represents the value.</value>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		protected abstract object ValueInternal {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the value as a string.
		/// </summary>
		/// <value>A <see cref="string"/> that represents the value.</value>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		public override string ValueAsString {
			get {
				if (!this.accessFlags[(int)Flags.ValueAsString]) {
					this.standardValueAsString = this.ValueAsStringInternal;
					this.accessFlags[(int)Flags.ValueAsString] = true;
				}
				return this.standardValueAsString;
			}
			set {
				var e = new PropertyDataAccessorChangingRoutedEventArgs(PropertyGrid.PropertyChangingEvent, this, value, true);
				this.OnNotify(e);
				try {
					this.ValueAsStringInternal = e.RawValue as string;
					this.Refresh();
				}
				finally {
					this.OnNotify(new PropertyDataAccessorChangedRoutedEventArgs(PropertyGrid.PropertyChangedEvent, this, e.RawValue, false));
				}
			}
		}
		/// <summary>
		/// Gets or sets the value as a string.
		/// </summary>
		/// <value>A <see cref="string"/> that represents the value.</value>
		[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "value")]
		protected virtual string ValueAsStringInternal {
			get {
				return this.ConvertToString(this.ValueInternal);
			}
			set {
				this.ValueInternal = this.ConvertFromString(value);
			}
		}

		/// <summary>
		/// Gets the name of the value.
		/// </summary>
		/// <value>The name of the value.</value>
		public override string ValueName {
			get {
				if (!this.accessFlags[(int)Flags.ValueName]) {
					this.valueName = this.ValueNameInternal;
					this.accessFlags[(int)Flags.ValueName] = true;
				}
				return this.valueName;
			}
		}
		/// <summary>
		/// Gets the name of the value.
		/// </summary>
		/// <value>The name of the value.</value>
		protected abstract string ValueNameInternal {
			get;
		}

		/// <summary>
		/// Gets the property's values.
		/// </summary>
		/// <value>An array of <see cref="Object"/> objects that represents the property's values.</value>
		/// <remarks>Multiple values could exist if multiple objects are being edited simultaneously.</remarks>
		public override object[] Values {
			get {
				if (!this.accessFlags[(int)Flags.Values]) {
					this.values = this.ValuesInternal;
					this.accessFlags[(int)Flags.Values] = true;
				}
				return this.values;
			}
		}
		/// <summary>
		/// Gets the property's values.
		/// </summary>
		/// <value>An array of <see cref="Object"/> objects that represents the property's values.</value>
		/// <remarks>Multiple values could exist if multiple objects are being edited simultaneously.</remarks>
		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		protected virtual object[] ValuesInternal {
			get { return new object[] { this.Value }; }
		}

		/// <summary>
		/// Gets a data template that renders the value for the property.
		/// </summary>
		/// <value>
		/// The data template that renders the value for the property.
		/// </value>
		public override DataTemplate ValueTemplate {
			get {
				if (!this.accessFlags[(int)Flags.ValueTemplate]) {
					this.valueTemplate = this.ValueTemplateInternal;
					this.accessFlags[(int)Flags.ValueTemplate] = true;
				}
				return this.valueTemplate;
			}
		}
		/// <summary>
		/// Gets a data template that renders the value for the property.
		/// </summary>
		/// <value>
		/// The data template that renders the value for the property.
		/// </value>
		protected virtual DataTemplate ValueTemplateInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets a resource key for a data template used to render the value for the property.
		/// </summary>
		/// <value>The resource key for a data template used to render the value for the property.</value>
		public override object ValueTemplateKey {
			get {
				if (!this.accessFlags[(int)Flags.ValueTemplateKey]) {
					this.valueTemplateKey = this.ValueTemplateKeyInternal;
					this.accessFlags[(int)Flags.ValueTemplateKey] = true;
				}
				return this.valueTemplateKey;
			}
		}
		/// <summary>
		/// Gets a resource key for a data template used to render the value for the property.
		/// </summary>
		/// <value>The resource key for a data template used to render the value for the property.</value>
		protected virtual object ValueTemplateKeyInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets a data template selector for a data template that renders the value for the property.
		/// </summary>
		/// <value>
		/// The data template selector for a data template that renders the value for the property.
		/// </value>
		public override DataTemplateSelector ValueTemplateSelector {
			get {
				if (!this.accessFlags[(int)Flags.ValueTemplateSelector]) {
					this.valueTemplateSelector = this.ValueTemplateSelectorInternal;
					this.accessFlags[(int)Flags.ValueTemplateSelector] = true;
				}
				return this.valueTemplateSelector;
			}
		}
		/// <summary>
		/// Gets a data template selector for a <see cref="DataTemplate"/> that renders the value for the property.
		/// </summary>
		/// <value>
		/// The data template selector for a <see cref="DataTemplate"/> that renders the value for the property.
		/// </value>
		protected virtual DataTemplateSelector ValueTemplateSelectorInternal {
			get { return null; }
		}

		/// <summary>
		/// Gets the value's declared type.
		/// </summary>
		/// <value>The value's declared type.</value>
		public override Type ValueType {
			get {
				if (!this.accessFlags[(int)Flags.ValueType]) {
					this.valueType = this.ValueTypeInternal;
					this.accessFlags[(int)Flags.ValueType] = true;
				}
				return this.valueType;
			}
		}
		/// <summary>
		/// Gets the value's declared type.
		/// </summary>
		/// <value>The value's declared type.</value>
		protected abstract Type ValueTypeInternal {
			get;
		}

		/// <summary>
		/// Adds the sub-properties for the value via reflection.
		/// </summary>
		public override void AddChild() {
		}
	}
}
