using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	#region TypeReflectionFactory

	/// <summary>Represents an object that is able to provision data accessors for a class using the <see cref="Type"/> reflection API.</summary>
	public class TypeReflectionFactory : DataFactory {

		private static PropertyDescriptor CreatePropertyDescriptor(Type componentType, PropertyInfo info, bool testForDependencyProperty) {
			if (testForDependencyProperty) {
				DependencyPropertyDescriptor baseDescriptor = DependencyPropertyDescriptor.FromName(info.Name, componentType, componentType);
				if (baseDescriptor != null)
					return baseDescriptor;
			}
			return new ReflectionPropertyDescriptor(componentType, info, null);
		}

		/// <summary>Gets the binding flags when accessing the properties of an object.</summary>
		[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags")]
		protected virtual BindingFlags BindingFlags {
			get {
				return BindingFlags.Public | BindingFlags.Instance;
			}
		}

		/// <summary>Returns a value indicating whether the specified property indicates it is browsable.</summary>
		/// <param name="prop">The <see cref="MemberInfo"/> to check the browsable state of.</param>
		/// <param name="attributes">An array of browse attributes to test to determine if the value should browse.</param>
		/// <returns>
		/// <see langword="true"/> if the specified property is flagged to be browsable; otherwise, <see langword="false"/>.
		/// </returns>
		protected static bool IsBrowsable(MemberInfo prop, Attribute[] attributes) {
			if (prop == null)
				return false;
			if ((attributes == null) || (attributes.Length == 0))
				return true;

			for (int index = 0; index < attributes.Length; index++) {
				var attribute = attributes[index];
				if (attribute != null) {
					object[] attrs = prop.GetCustomAttributes(attribute.GetType(), true);
					if ((attrs == null) || (attrs.Length == 0)) {
						if (!attribute.IsDefaultAttribute())
							return false;
					}
					else if (!attribute.Equals(attrs[0]))
						return false;
				}
			}
			return true;
		}

		/// <summary>Gets the collection of property data accessors (of type <see cref="IPropertyDataAccessor"/>) provided by the specified <see cref="object"/> value.</summary>
		/// <param name="value">The value to get the properties from.</param>
		/// <param name="options">A <see cref="DataFactoryOptions"/> that defines factory options.</param>
		/// <returns>A <see cref="IList{IPropertyDataAccessor}"/> containing the property data accessors or <c>null</c>, if the value does not provide any properties.</returns>
		protected override IList<IPropertyDataAccessor> GetProperties(object value, DataFactoryOptions options) {
			// Quick out
			if (value == null)
				return null;

			Type valueType = value.GetType(); // Cache the value type
			IPropertyDataAccessor parentAccessor = options.ParentAccessor as IPropertyDataAccessor; // Cache for efficiency
			bool immutableObject = false; // Assume the value is not immutable
			BindingFlags bindingFlags = this.BindingFlags;
			bool? inheritedPropertiesBrowsable = options.AreInheritedPropertiesBrowsable;
			if (inheritedPropertiesBrowsable == false)
				bindingFlags |= BindingFlags.DeclaredOnly;
			PropertyInfo[] properties = null;

			// Get the properties
			if (parentAccessor != null) {
				immutableObject = TypeDescriptor.GetAttributes(value)[typeof(ImmutableObjectAttribute)].Equals(ImmutableObjectAttribute.Yes);

				TypeConverter converter = parentAccessor.Converter;
				bool getProperties = false;
				if (converter != null) {
					ITypeDescriptorContext context = parentAccessor as ITypeDescriptorContext;
					if (converter.GetCreateInstanceSupported(context))
						immutableObject = true;

					getProperties = converter.GetPropertiesSupported(context);
				}

				if (!valueType.IsPrimitive) {
					switch (options.PropertyExpandability) {
						case PropertyGridPropertyExpandability.None:
							getProperties = false;
							break;
						case PropertyGridPropertyExpandability.ForceSimple:
							if ((converter == null) || (converter.GetType() == typeof(TypeConverter)))
								getProperties = true;
							break;
						case PropertyGridPropertyExpandability.ForceAlways:
							getProperties = true;
							break;
					}
				}

				if (getProperties)
					properties = value.GetType().GetProperties(bindingFlags);
			}
			else
				properties = value.GetType().GetProperties(bindingFlags);

			// Quick out
			if ((properties == null) || (properties.Length == 0))
				return null;
			
			// Process the properties
			bool isDependencyObject = typeof(DependencyObject).IsAssignableFrom(valueType);
			var list = new List<IPropertyDataAccessor>(properties.Length);
			IPropertyDataAccessor child;
			foreach (PropertyInfo info in properties) {
				if (!IsBrowsable(info, options.BrowsableAttributes))
					continue;
		
				Attribute[] attributes = null;
				object[] attrs = info.GetCustomAttributes(true);
				if ((attrs != null) && (attrs.Length != 0)) {
					attributes = new Attribute[attrs.Length];
					Array.Copy(attrs, attributes, attrs.Length);
				}
				else
					attributes = new Attribute[0];
				
				PropertyDescriptor descriptor = CreatePropertyDescriptor(valueType, info, isDependencyObject);
				if (descriptor == null)
					continue;

				// Test for collection data accessor
				if (immutableObject)
					child = CreateImmutablePropertyDataAccessor(parentAccessor, value, descriptor);
				else if ((options.CollectionDisplayMode != PropertyGridCollectionDisplayMode.None) && CollectionHelper.IsCollectionType(info.PropertyType))
					child = CreateCollectionPropertyDataAccessor(parentAccessor, value, descriptor);
				else
					child = CreatePropertyDataAccessor(parentAccessor, value, descriptor);
			
				if (child != null)
					list.Add(child);
			}
			return list;
		}

	}

	#endregion

}
