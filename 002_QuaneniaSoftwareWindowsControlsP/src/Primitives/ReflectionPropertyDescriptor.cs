using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A property descriptor that reads and writes a property through reflection.</summary>
	public class ReflectionPropertyDescriptor : PropertyDescriptor {

		private readonly Type componentType;
		private readonly PropertyInfo propertyInfo;

		/// <summary>Initializes a new instance of the <see cref="ReflectionPropertyDescriptor"/> class for the property named <paramref name="propertyName"/>.</summary>
		/// <param name="componentType">The type that has the property.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="attributes">Attributes added to the property's own, or null.</param>
		public ReflectionPropertyDescriptor(Type componentType, string propertyName, Attribute[] attributes)
			: this(componentType, GetPropertyInfo(componentType, propertyName), attributes) { }

		/// <summary>Initializes a new instance of the <see cref="ReflectionPropertyDescriptor"/> class for <paramref name="propertyInfo"/>.</summary>
		/// <param name="componentType">The type that has the property.</param>
		/// <param name="propertyInfo">The property.</param>
		/// <param name="attributes">Attributes added to the property's own, or null.</param>
		public ReflectionPropertyDescriptor(Type componentType, PropertyInfo propertyInfo, Attribute[] attributes)
			: base(GetName(propertyInfo), GetAttributes(propertyInfo, attributes)) {
			this.componentType = componentType;
			this.propertyInfo = propertyInfo;
		}

		private static Attribute[] GetAttributes(PropertyInfo propertyInfo, Attribute[] attributes) {
			List<Attribute> result = new List<Attribute>();
			foreach (object attribute in propertyInfo.GetCustomAttributes(true)) {
				if (attribute is Attribute)
					result.Add((Attribute)attribute);
			}
			if (attributes != null)
				result.AddRange(attributes);
			return result.ToArray();
		}

		private static string GetName(PropertyInfo propertyInfo) {
			if (propertyInfo == null)
				throw new ArgumentNullException("propertyInfo");
			return propertyInfo.Name;
		}

		private static PropertyInfo GetPropertyInfo(Type componentType, string propertyName) {
			if (componentType == null)
				throw new ArgumentNullException("componentType");
			PropertyInfo propertyInfo = componentType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			if (propertyInfo == null)
				throw new ArgumentException("The type " + componentType.FullName + " has no public property " + propertyName + ".", "propertyName");
			return propertyInfo;
		}

		private object DefaultValue {
			get {
				DefaultValueAttribute attribute = this.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
				return (attribute != null) ? attribute.Value : null;
			}
		}

		private bool HasDefaultValue {
			get { return this.Attributes[typeof(DefaultValueAttribute)] is DefaultValueAttribute; }
		}

		/// <summary>Returns whether the property has a default value it can be reset to.</summary>
		public override bool CanResetValue(object component) {
			return this.HasDefaultValue && !this.IsReadOnly && !Equals(this.GetValue(component), this.DefaultValue);
		}

		/// <summary>Gets the type that has the property.</summary>
		public override Type ComponentType {
			get { return this.componentType; }
		}

		/// <summary>Returns the property's value on <paramref name="component"/>.</summary>
		public override object GetValue(object component) {
			if ((component == null) || !this.propertyInfo.CanRead)
				return null;
			return this.propertyInfo.GetValue(component, null);
		}

		/// <summary>Gets whether the property cannot be written.</summary>
		public override bool IsReadOnly {
			get { return !this.propertyInfo.CanWrite || ReadOnlyAttribute.Yes.Equals(this.Attributes[typeof(ReadOnlyAttribute)]); }
		}

		/// <summary>Gets the property's type.</summary>
		public override Type PropertyType {
			get { return this.propertyInfo.PropertyType; }
		}

		/// <summary>Sets the property back to its default value.</summary>
		public override void ResetValue(object component) {
			if (this.HasDefaultValue)
				this.SetValue(component, this.DefaultValue);
		}

		/// <summary>Sets the property's value on <paramref name="component"/> and raises the value-changed notification.</summary>
		public override void SetValue(object component, object value) {
			if ((component == null) || this.IsReadOnly)
				return;
			this.propertyInfo.SetValue(component, value, null);
			this.OnValueChanged(component, EventArgs.Empty);
		}

		/// <summary>Returns whether the value differs from the default value (always true when the property has none).</summary>
		public override bool ShouldSerializeValue(object component) {
			if (!this.HasDefaultValue)
				return true;
			return !Equals(this.GetValue(component), this.DefaultValue);
		}
	}
}
