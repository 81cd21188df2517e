using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

		/// <summary>Represents an object that is able to provision data accessors for a class using the <see cref="TypeDescriptor"/> API.</summary>
		public class TypeDescriptorFactory : DataFactory {

		/// <summary>Gets the collection of property data accessors (of type <see cref="IPropertyDataAccessor"/>) provided by the specified <see cref="object"/> value.</summary>
		/// <param name="value">The value to get the properties from.</param>
		/// <param name="options">A <see cref="DataFactoryOptions"/> that defines factory options.</param>
		/// <returns>A <see cref="IList{IPropertyDataAccessor}"/> containing the property data accessors or <c>null</c>, if the value does not provide any properties.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override IList<IPropertyDataAccessor> GetProperties(object value, DataFactoryOptions options) {
			// Quick out
			if (value == null)
				return null;
			
			Type valueType = value.GetType(); // Cache the value type
			IPropertyDataAccessor parentAccessor = options.ParentAccessor as IPropertyDataAccessor; // Cache for efficiency
			bool immutableObject = false; // Assume the value is not immutable
			PropertyDescriptorCollection properties = null;

			// Get the properties
			TypeConverter converter = null;
			ITypeDescriptorContext context = null;
			if (parentAccessor != null) {
				immutableObject = TypeDescriptor.GetAttributes(value)[typeof(ImmutableObjectAttribute)].Equals(ImmutableObjectAttribute.Yes);
				converter = parentAccessor.Converter;

				if (converter != null) {
					context = parentAccessor as ITypeDescriptorContext;
					if (converter.GetCreateInstanceSupported(context))
						immutableObject = true;
				}

				if (!valueType.IsPrimitive) {
					switch (options.PropertyExpandability) {
						case PropertyGridPropertyExpandability.None:
							converter = null;
							break;
						case PropertyGridPropertyExpandability.ForceSimple:
							if ((converter == null) || (converter.GetType() == typeof(TypeConverter)))
								converter = expandableObjectConverter;
							break;
						case PropertyGridPropertyExpandability.ForceAlways:
							if ((converter == null) || !converter.GetPropertiesSupported(context))
								converter = expandableObjectConverter;
							break;
					}
				}

				if ((converter != null) && converter.GetPropertiesSupported(context))
					properties = converter.GetProperties(context, value, options.BrowsableAttributes);
			}
			else
				properties = TypeDescriptor.GetProperties(value, options.BrowsableAttributes);

			// Quick out
			if ((properties == null) || (properties.Count == 0))
				return null;
			
			// Process the properties
			IList<IPropertyDataAccessor> list = new List<IPropertyDataAccessor>(properties.Count);
			IPropertyDataAccessor child;
			foreach (PropertyDescriptor property in properties) {
				if (property == null)
					continue;

				// Skip attached properties
				if (!options.AreAttachedPropertiesBrowsable) {
					DependencyPropertyDescriptor dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(property);
					if ((dependencyDescriptor != null) && dependencyDescriptor.IsAttached)
						continue;
				}

				// Skip inherited properties
				bool? inheritedPropertiesBrowsable = options.AreInheritedPropertiesBrowsable;
				if ((inheritedPropertiesBrowsable == false) && (property.ComponentType != null) && (property.ComponentType != valueType))
					continue;

				// Test for collection data accessor
				if (immutableObject)
					child = CreateImmutablePropertyDataAccessor(parentAccessor, value, property);
				else if ((options.CollectionDisplayMode != PropertyGridCollectionDisplayMode.None) && CollectionHelper.IsCollectionType(property.PropertyType))
					child = CreateCollectionPropertyDataAccessor(parentAccessor, value, property);
				else
					child = CreatePropertyDataAccessor(parentAccessor, value, property);
			
				if (child != null)
					list.Add(child);
			}

			return list;
		}

	static ExpandableObjectConverter expandableObjectConverter = new ExpandableObjectConverter();
}

}
