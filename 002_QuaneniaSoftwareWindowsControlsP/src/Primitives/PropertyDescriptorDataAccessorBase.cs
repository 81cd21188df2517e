using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Provides base implementation for working with a property in a target object through a <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see>.
	/// </summary>
	public abstract class PropertyDescriptorDataAccessorBase : CachedPropertyDataAccessorBase, IDataErrorInfo, ITypeDescriptorContext {

		/// <summary>
		/// Gets the <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see> that represents the property from which the data accessor is providing access.
		/// </summary>
		/// <value>The <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see> that represents the property from which the data accessor is providing access.</value>
		/// <remarks>If no properties are bound to the data accessor's property, then the attribute will have a uninitialized value.</remarks>
		public abstract PropertyDescriptor PropertyDescriptor { get; }

		/// <summary>
		/// Gets any error that has appeared with the object.
		/// </summary>
		/// <returns>The Error property can return a null string ("") or a null reference (Visual Basic), if no error has appeared.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		string IDataErrorInfo.Error {
			get {
				var dataErrorInfo = Target as IDataErrorInfo;
				if (dataErrorInfo != null)
					return dataErrorInfo.Error;
				return null;
			}
		}

		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <returns>The error that has occurred for the property with the <see cref="ValueName"/>, or a null reference (<see langword="Nothing" />in Visual Basic), if no error has appeared.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		string IDataErrorInfo.this[string columnName] {
			get {
				if ((columnName == "") || (columnName == "")) {
					var dataErrorInfo = Target as IDataErrorInfo;
					if (dataErrorInfo != null)
						return dataErrorInfo[ValueName];
				}
				return null;
			}
		}

		/// <summary>
		/// Gets an object representing a type descriptor feature.
		/// </summary>
		/// <param name="serviceType">A Type object representing the feature requested. The Type object returned should be the exact type indicated by this parameter.</param>
		/// <returns>
		/// An object that implements the requested service, or null if the service cannot be resolved.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		object IServiceProvider.GetService(Type serviceType) {
			return null;
		}

		/// <summary>
		/// Gets the container representing this <see cref="ITypeDescriptorContext">ITypeDescriptorContext</see>.
		/// </summary>
		/// <returns>The <see cref="IContainer">IContainer</see> that represents this <see cref="ITypeDescriptorContext">ITypeDescriptorContext</see>, or null if there is no container.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		IContainer ITypeDescriptorContext.Container {
			get { return null; }
		}

		/// <summary>
		/// Gets the object that is connected with this type descriptor request.
		/// </summary>
		/// <returns>The object that invokes the method on the <see cref="TypeConverter">TypeConverter</see>, or null if there is no object responsible for the call.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		object ITypeDescriptorContext.Instance {
			get { return Target; }
		}

		/// <summary>
		/// Raises the OnComponentChanged event for this property descriptor.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void ITypeDescriptorContext.OnComponentChanged() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Raises the OnComponentChanging event for this property descriptor.
		/// </summary>
		/// <returns>true if this object can be changed; otherwise, false.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool ITypeDescriptorContext.OnComponentChanging() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the property descriptor that is associated with this type descriptor.
		/// </summary>
		/// <returns>The <see cref="PropertyDescriptor">PropertyDescriptor</see> that describes the given property, or null if there is no property descriptor responsible for the call.</returns>
		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor {
			get { return PropertyDescriptor; }
		}

		/// <summary>
		/// Gets whether the property value's items can be removed.
		/// </summary>
		protected override bool CanRemoveInternal {
			get {
				var collectionEntryPropertyDescriptor = PropertyDescriptor as ICollectionEntryPropertyDescriptor;
				if (collectionEntryPropertyDescriptor != null)
					return collectionEntryPropertyDescriptor.CanRemove;
				return false;
			}
		}

		/// <summary>
		/// Gets whether a value can be reset to its default.
		/// </summary>
		/// <returns>true if the property value can be reset; otherwise, false.</returns>
		public override bool CanReset {
			get { return PropertyDescriptor.CanResetValue(Target); }
		}

		/// <summary>
		/// Gets the category assigned to the property.
		/// </summary>
		protected override string CategoryInternal {
			get { return PropertyDescriptor.Category; }
		}

		/// <summary>
		/// Gets the type converter for the property value when first accessed.
		/// </summary>
		protected override System.ComponentModel.TypeConverter ConverterInternal {
			get { return PropertyDescriptor.Converter ?? System.ComponentModel.TypeDescriptor.GetConverter(ValueType); }
		}

		/// <summary>
		/// Gets the description assigned to the property.
		/// </summary>
		protected override string DescriptionInternal {
			get { return PropertyDescriptor.Description; }
		}

		/// <summary>
		/// Gets the display name for the property that can be used in the user interface.
		/// </summary>
		/// <returns>
		/// The localized name of the property.
		/// </returns>
		protected override string DisplayNameInternal {
			get {
				var displayName = PropertyDescriptor.DisplayName;
				if (((ParenthesizePropertyNameAttribute)PropertyDescriptor.Attributes[typeof(ParenthesizePropertyNameAttribute)]).NeedParenthesis)
					displayName = "(" + displayName + ")";
				return displayName;
			}
		}

		/// <summary>
		/// Gets whether the property value is limited to the set of standard values that the converter can retrieve (if supported).
		/// </summary>
		protected override bool IsLimitedToStandardValuesInternal {
			get {
				var converter = PropertyDescriptor.Converter;
				if (converter == null)
					return false;
				return converter.GetStandardValuesExclusive(this);
			}
		}

		/// <summary>
		/// Gets whether the property value is mergable.
		/// </summary>
		protected override bool IsMergableInternal {
			get {
				var mergablePropertyAttribute = PropertyDescriptor.Attributes[typeof(MergablePropertyAttribute)] as MergablePropertyAttribute;
				return mergablePropertyAttribute.IsDefaultAttribute();
			}
		}

		/// <summary>
		/// Gets whether the property value has been modified.
		/// </summary>
		protected override bool IsModifiedInternal {
			get { return PropertyDescriptor.ShouldSerializeValue(Target); }
		}

		/// <summary>
		/// Gets whether the property value is read-only.
		/// </summary>
		protected override bool IsReadOnlyInternal {
			get { return PropertyDescriptor.IsReadOnly; }
		}

		/// <summary>
		/// Gets the <see cref="DataTemplate">DataTemplate</see> to use when rendering the <see cref="PropertyGridCell">PropertyGridCell</see>'s name.
		/// </summary>
		protected override DataTemplate NameTemplateInternal {
			get {
				var propertyEditor = PropertyDescriptor.GetEditor(typeof(PropertyEditor)) as PropertyEditor;
				if (propertyEditor == null)
					return null;
				return propertyEditor.NameTemplate;
			}
		}

		/// <summary>
		/// Gets the name of the <see cref="DataTemplate">DataTemplate</see> to use when rendering the <see cref="PropertyGridCell">PropertyGridCell</see>'s name.
		/// </summary>
		protected override object NameTemplateKeyInternal {
			get {
				var propertyEditor = PropertyDescriptor.GetEditor(typeof(PropertyEditor)) as PropertyEditor;
				if (propertyEditor == null)
					return null;
				return propertyEditor.NameTemplateKey;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataTemplateSelector">DataTemplateSelector</see> to use when rendering the <see cref="PropertyGridCell">PropertyGridCell</see>'s name.
		/// </summary>
		protected override DataTemplateSelector NameTemplateSelectorInternal {
			get {
				var propertyEditor = PropertyDescriptor.GetEditor(typeof(PropertyEditor)) as PropertyEditor;
				if (propertyEditor == null)
					return null;
				return propertyEditor.NameTemplateSelector;
			}
		}

		/// <summary>
		/// Notifies the <see cref="IPropertyDataAccessor">IPropertyDataAccessor</see> that an associated data accessor was removed.
		/// </summary>
		/// <param name="propertyDataAccessor">The associated <see cref="IPropertyDataAccessor">IPropertyDataAccessor</see> that was removed.</param>
		/// <seealso cref="Remove"/>
		public override void OnRemoved(IPropertyDataAccessor propertyDataAccessor) {
			Refresh();
		}

		/// <summary>
		/// Removes the value.
		/// </summary>
		public override void Remove() {
			var collectionEntryPropertyDescriptor = PropertyDescriptor as ICollectionEntryPropertyDescriptor;
			if (collectionEntryPropertyDescriptor != null) {
				var parent = Parent;

				var childRemovingEvent = new PropertyDataAccessorChildRemovingRoutedEventArgs(PropertyGrid.PropertyChildRemovingEvent, parent, this);
				OnNotify(childRemovingEvent);

				if (!childRemovingEvent.Cancel) {
					collectionEntryPropertyDescriptor.Remove();

					if (parent != null)
						parent.OnRemoved(this);

					OnNotify(new PropertyDataAccessorChildRemovedRoutedEventArgs(PropertyGrid.PropertyChildRemovedEvent, parent, this));
				}
			}
		}

		/// <summary>
		/// Resets the value to its default.
		/// </summary>
		public override void Reset() {
			PropertyDescriptor.ResetValue(Target);

			OnCanResetChanged();
			OnIsModifiedChanged();
			OnValueChanged();
		}

		/// <summary>
		/// Gets whether the property should notify a special type of parent of changes to this property.
		/// </summary>
		protected override bool ShouldNotifyParent {
			get {
				var notifyParentPropertyAttribute = PropertyDescriptor.Attributes[typeof(NotifyParentPropertyAttribute)] as NotifyParentPropertyAttribute;
				return !notifyParentPropertyAttribute.IsDefaultAttribute();
			}
		}

		/// <summary>
		/// Gets an <see cref="IEnumerable">IEnumerable</see> of standard values if the property value is limited to the standard values.
		/// </summary>
		protected override IEnumerable StandardValuesInternal {
			get {
				var converter = Converter;
				if ((converter != null) && converter.GetStandardValuesSupported(this)) {
					var standardValues = converter.GetStandardValues(this);
					if ((standardValues != null) && (standardValues.Count > 0)) {
						var values = new object[standardValues.Count];
						standardValues.CopyTo(values, 0);
						return values;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		protected override string ValueNameInternal {
			get { return PropertyDescriptor.Name ?? string.Empty; }
		}

		/// <summary>
		/// Gets the <see cref="DataTemplate">DataTemplate</see> to use when rendering the <see cref="PropertyGridCell">PropertyGridCell</see>'s value.
		/// </summary>
		protected override DataTemplate ValueTemplateInternal {
			get {
				var propertyEditor = PropertyDescriptor.GetEditor(typeof(PropertyEditor)) as PropertyEditor;
				if (propertyEditor == null)
					return null;
				return propertyEditor.ValueTemplate;
			}
		}

		/// <summary>
		/// Gets the value template key to use when rendering the value.
		/// </summary>
		protected override object ValueTemplateKeyInternal {
			get {
				var propertyEditor = PropertyDescriptor.GetEditor(typeof(PropertyEditor)) as PropertyEditor;
				if (propertyEditor == null)
					return null;
				return propertyEditor.ValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the value template selector to use when rendering the value.
		/// </summary>
		protected override System.Windows.Controls.DataTemplateSelector ValueTemplateSelectorInternal {
			get {
				var propertyEditor = PropertyDescriptor.GetEditor(typeof(PropertyEditor)) as PropertyEditor;
				if (propertyEditor == null)
					return null;
				return propertyEditor.ValueTemplateSelector;
			}
		}

		/// <summary>
		/// Gets the type of the property's value.
		/// </summary>
		protected override Type ValueTypeInternal {
			get { return PropertyDescriptor.PropertyType; }
		}

	}

}
